namespace Game.Panels
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Таймер
	/// </summary>
	[DisallowMultipleComponent]
	public sealed class TimeCounter : MonoBehaviour
	{
	}
}
