/*
 * Keeps several named player profiles in a ProfilesContainer and stores them in one file, as JSON
 * passed through the base class's EncryptStringData and DecryptByteData. Profile data comes from
 * the container's current profile, falling back to the profile in the DefaultProfileSettings
 * asset. Each create, delete or select call saves the whole container straight away, and selecting
 * also raises OnPlayerProfileChanged.
 */
namespace Game.Services
{
    using System.IO;

    using UnityEngine;

    using Game.Profiles;
    using System;

    public class MultipleProfileServiceProvider : DefaultProfileServiceProvider
    {
        #region Fields

        [SerializeField]
        private int m_maxProfileNameLength = 20;

        [SerializeField]
        private Game.Profiles.ProfilesContainer m_profilesContainer = new ProfilesContainer();

        [SerializeField]
        private Game.Data.DefaultProfileSettings m_defaultProfileSettings;

        /// <summary>
        /// File name reported through DataFileName; the full path used for reading and writing
        /// comes from DataFilePath.
        /// </summary>
        private static readonly string DATA_FILE_NAME = "PC_Data.bin";
        private Game.Settings.GlobalSettings m_globalSettings;

        #endregion Fields

        #region Events

        /// <summary>
        /// Starts with an empty handler, so the event can be raised without a null check.
        /// </summary>
        public override event Action<string> OnPlayerProfileChanged = _name => { };

        #endregion Events

        #region Properties

        /// <summary>
        /// Reports int.MaxValue when edition data exists and turns off lives and coins, so lives
        /// never run out. Otherwise the getter returns the base value, and the setter always writes
        /// to the base.
        /// </summary>
        public override int Lives
        {
            get
            {
                if (Game.Editions.Edition.HasData && !Game.Editions.Edition.Data.IsUseLivesAndCoins)
                {
                    return int.MaxValue;
                }

                return base.Lives;
            }
            set
            {
                base.Lives = value;
            }
        }

        public override string ProfileName
        {
            get
            {
                return ProfilesContainer.LastSelectedProfileName;
            }
        }

        public override int MaxProfileNameLength
        {
            get
            {
                return m_maxProfileNameLength;
            }
        }

        public override string[] AllProfileNames
        {
            get
            {
                return ProfilesContainer.AllProfileNames;
            }
        }

        public override int ProfilesCount
        {
            get
            {
                return ProfilesContainer.ProfilesCount;
            }
        }

        public override string DataFileName
        {
            get
            {
                return DATA_FILE_NAME;
            }
        }

        /// <summary>
        /// Falls back to the default profile asset when no profile is current; that fallback is
        /// null when no settings asset is assigned.
        /// </summary>
        protected override Game.Profiles.Profile Profile
        {
            get
            {
                var profilesContainer = ProfilesContainer;
                var profile = profilesContainer.CurrentProfile;
                if (profile == null)
                {
                    return DefaultProfile;
                }

                return profilesContainer.CurrentProfile;
            }
        }

        /// <summary>
        /// Fetched from the ServiceLocator singleton's game provider on first use and cached after
        /// that.
        /// </summary>
        private Game.Settings.GlobalSettings GlobalSettings
        {
            get
            {
                if (m_globalSettings == null)
                {
                    var serviceProvider = Framework.Types.Singleton<ServiceLocator>.Instance.GameServiceProvider;
                    m_globalSettings = serviceProvider.GlobalSettings;
                }

                return m_globalSettings;
            }
        }

        private ProfilesContainer ProfilesContainer
        {
            get
            {
                return m_profilesContainer;
            }
            set
            {
                m_profilesContainer = value;
            }
        }

        private Game.Profiles.Profile DefaultProfile
        {
            get
            {
                if (m_defaultProfileSettings == null)
                {
                    return null;
                }

                return m_defaultProfileSettings.Profile;
            }
        }

        #endregion Properties

        #region Methods

        #region MonoBehaviour

        /// <summary>
        /// Clamps the inspector value into 0..int.MaxValue, so only negatives change: -5 becomes 0.
        /// </summary>
        protected override void OnValidate()
        {
            m_maxProfileNameLength = Mathf.Clamp(m_maxProfileNameLength, 0, int.MaxValue);
        }

        #endregion MonoBehaviour

        #region IProfileServiceProvider

        /// <summary>
        /// A missing file, or JSON that parses to null, leaves the current container in place.
        /// Exceptions from reading, decrypting or parsing are not caught and reach the caller.
        /// </summary>
        public override void Load()
        {
            var filePath = DataFilePath;
            if (File.Exists(filePath))
            {
                var bytes = File.ReadAllBytes(filePath);
                var text = DecryptByteData(bytes);
                var profilesContainer = JsonUtility.FromJson<ProfilesContainer>(text);
                if (profilesContainer == null)
                {
                    return;
                }

                ProfilesContainer = profilesContainer;
            }
        }

        /// <summary>
        /// Writes the whole container each time, replacing any earlier file; the JSON text is
        /// encrypted before it is written.
        /// </summary>
        public override void Save()
        {
            var filePath = DataFilePath;
            var profilesContainer = ProfilesContainer;
            var text = JsonUtility.ToJson(profilesContainer);
            var bytes = EncryptStringData(text);
            File.WriteAllBytes(filePath, bytes);
        }

        public override bool IsProfileNameValid(string _profileName)
        {
            int maxProfileNameLength = MaxProfileNameLength;
            var profilesContainer = ProfilesContainer;
            return profilesContainer.IsProfileNameValid(_profileName, maxProfileNameLength);
        }

        public override bool IsProfileNameAlreadyExists(string _profileName)
        {
            var profilesContainer = ProfilesContainer;
            return profilesContainer.IsProfileNameAlreadyExists(_profileName);
        }

        /// <summary>
        /// Like DeleteProfile and SetSelectedProfile, this saves even when the container reports
        /// failure, so the file follows the in-memory container.
        /// </summary>
        public override bool CreateNewProfile(string _profileName)
        {
            var profilesContainer = ProfilesContainer;
            bool result = profilesContainer.CreateNewProfile(_profileName);
            Save();

            return result;
        }

        public override bool DeleteProfile(string _profileName)
        {
            var profilesContainer = ProfilesContainer;
            bool result = profilesContainer.DeleteProfile(_profileName);
            Save();

            return result;
        }

        public override bool SetSelectedProfile(string _profileName)
        {
            var profilesContainer = ProfilesContainer;
            // The event gets the container's last selected name rather than the argument, so
            // listeners see whatever the container now holds as selected.
            bool result = profilesContainer.SetSelectedProfile(_profileName);
            Save();

            // вызывается даже в случаи если выбранный профиль повторно
            OnPlayerProfileChanged(profilesContainer.LastSelectedProfileName);

            return result;
        }

        #endregion IProfileServiceProvider

        #endregion Methods
    }
}
