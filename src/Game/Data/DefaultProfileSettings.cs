using Game.Profiles;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Данные конфигурации профиля.
	/// </summary>
	[CreateAssetMenu(fileName = "New Default Profile Data", menuName = "Game/Data/DefaultProfileData")]
	public sealed class DefaultProfileSettings : ScriptableObject
	{
        /// <summary>
        /// Данные профиля по умолчанию.
        /// </summary>
		[SerializeField]
		private Profile m_profile;

        /// <summary>
        /// Данные профиля по умолчанию.
        /// </summary>
		public Profile Profile
		{
			get
			{
				// The serialized default profile is returned as is, so callers share one instance.
				return m_profile;
			}
		}
	}
}
