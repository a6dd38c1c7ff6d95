/*
 * Counter that Update advances by the time step and then clamps into its bounds.
 */
namespace Framework.Types
{
	using System;

	[Serializable]
	public sealed class Timer : SingleCounter
	{
		#region Methods (Public).

		public void Update(float _dt)
		{
			CurrentValue += _dt;
			Clamp();
		}

		#endregion
	}
}
