namespace Game.Services
{
    using System;
    using System.IO;

    using UnityEngine;

    using Game.Data;
    using Game.Profiles;
    using Game.Types;

    /// <summary>
    /// Keeps the one player profile, saved as encrypted JSON to a single file. Changes of coins,
    /// lives, booster uses and level locks are sent on through the event service.
    /// </summary>
    public class DefaultProfileServiceProvider : AComponent, IProfileServiceProvider
    {
        #region Fields

        private static readonly string DATA_FILE_NAME = "Profile.bin";

        /// <summary>
        /// The starting profile of a new player. Named apart from the subclass's serialized
        /// m_defaultProfileSettings: a serialized name can not repeat in a class hierarchy.
        /// </summary>
        [SerializeField]
        private DefaultProfileSettings m_newPlayerProfileSettings;

        private Profile m_profile;

        #endregion Fields

        #region Events

        /// <summary>
        /// The one profile never changes, so this is not raised here.
        /// </summary>
        public virtual event Action<string> OnPlayerProfileChanged;

        #endregion Events

        #region Properties

        public virtual string ProfileName
        {
            get
            {
                return Profile.Name;
            }
        }

        public virtual int MaxProfileNameLength
        {
            get
            {
                return 0;
            }
        }

        public virtual string[] AllProfileNames
        {
            get
            {
                return new[] { ProfileName };
            }
        }

        public virtual int ProfilesCount
        {
            get
            {
                return 1;
            }
        }

        public virtual string DataFileName
        {
            get
            {
                return DATA_FILE_NAME;
            }
        }

        /// <summary>
        /// These pass-throughs change only the profile in memory; nothing reaches the file until
        /// Save is called.
        /// </summary>
        public bool IsBoughtInapp
        {
            get { return Profile.IsBoughtInapp; }
            set { Profile.IsBoughtInapp = value; }
        }

        public bool EnableFullScreenMode
        {
            get { return Profile.EnableFullScreenMode; }
            set { Profile.EnableFullScreenMode = value; }
        }

        public bool EnableGameCursor
        {
            get { return Profile.EnableGameCursor; }
            set { Profile.EnableGameCursor = value; }
        }

        public float SoundVolume
        {
            get { return Profile.SoundVolume; }
            set { Profile.SoundVolume = value; }
        }

        public float MusicVolume
        {
            get { return Profile.MusicVolume; }
            set { Profile.MusicVolume = value; }
        }

        public bool IsStartComicsShowed
        {
            get { return Profile.IsStartComicsShowed; }
            set { Profile.IsStartComicsShowed = value; }
        }

        public bool NeverAskToRate
        {
            get { return Profile.NeverAskToRate; }
            set { Profile.NeverAskToRate = value; }
        }

        public bool IsWasRated
        {
            get { return Profile.IsWasRated; }
            set { Profile.IsWasRated = value; }
        }

        public DateTime LastAppRateDataTime
        {
            get { return Profile.LastAppRateDataTime; }
            set { Profile.LastAppRateDataTime = value; }
        }

        /// <summary>
        /// The local time in ticks that the lives refill timer counts from.
        /// </summary>
        public long TimeLiveLost
        {
            get { return Profile.TimeLiveLostChanged; }
            set { Profile.TimeLiveLostChanged = value; }
        }

        public string LastRateAppVersion
        {
            set { Profile.LastRateAppVersion = value; }
        }

        public bool IsLivesMax
        {
            get
            {
                // Counts above LIVES_MAX also count as full, so dropping to any count still at or
                // above it never starts the refill timer.
                return Lives >= ProfileConstants.LIVES_MAX;
            }
        }

        /// <summary>
        /// Losing a life from the full count starts the refill timer from now.
        /// </summary>
        public virtual int Lives
        {
            get
            {
                return Profile.Lives;
            }
            set
            {
                // Read before the profile changes; taken after the assignment it would always
                // reflect the new count and the timer would never start.
                bool wasLivesMax = IsLivesMax;
                var profile = Profile;
                // An unchanged count returns here, raising no event and leaving the timer as it
                // is.
                if (profile.Lives == value)
                {
                    return;
                }

                profile.Lives = value;
                // Only the step from full to below full restarts the timer: going from the max to
                // one below it sets TimeLiveLost, a further loss keeps the earlier start, and a
                // drop from above the max to exactly the max sets nothing.
                if (wasLivesMax && !IsLivesMax)
                {
                    // Local ticks of 100 ns each; whatever measures time against TimeLiveLost has
                    // to use DateTime.Now as well.
                    TimeLiveLost = DateTime.Now.Ticks;
                }

                // Raised last, so handlers already see the new count and the new timer start.
                EventServiceProvider.OnLivesChange(value);
            }
        }

        public int Coins
        {
            get
            {
                return Profile.Coins;
            }
            set
            {
                var profile = Profile;
                // As with lives, an unchanged count raises nothing; no range is checked here, so a
                // negative count is stored and sent as given.
                if (profile.Coins == value)
                {
                    return;
                }

                profile.Coins = value;
                EventServiceProvider.OnCoinsChange(value);
            }
        }

        public string LastPlayedLevelAssetId
        {
            get { return Profile.LastPlayedLevelAssetId; }
            set { Profile.LastPlayedLevelAssetId = value; }
        }

        public string LastUnlockedLevelAssetId
        {
            get { return Profile.LastUnlockedLevelAssetId; }
        }

        public string LastCompletedLevelAssetId
        {
            get { return Profile.LastCompletedLevelAssetId; }
        }

        /// <summary>
        /// The first level of the game's pack list, or null when the list has no levels.
        /// </summary>
        public string FirstLevelAssetId
        {
            get
            {
                var levelInfo = GameServiceProvider.PackInfoList.GetLevelInfo(1);
                if (levelInfo == null)
                {
                    return null;
                }

                return levelInfo.LevelId;
            }
        }

        public long LastTimeRewardWasGiven
        {
            get { return Profile.LastTimeRewardWasGiven; }
            set { Profile.LastTimeRewardWasGiven = value; }
        }

        public int RewardSequenceNumber
        {
            get { return Profile.RewardSequenceNumber; }
            set { Profile.RewardSequenceNumber = value; }
        }

        public string Build
        {
            get { return Profile.Build; }
            set { Profile.Build = value; }
        }

        public string Version
        {
            get { return Profile.Version; }
            set { Profile.Version = value; }
        }

        public long FirstEnterDate
        {
            get { return Profile.FirstEnterDate; }
            set { Profile.FirstEnterDate = value; }
        }

        public int LastAppRateLevel
        {
            get { return Profile.LastAppRateLevel; }
            set { Profile.LastAppRateLevel = value; }
        }

        /// <summary>
        /// Until a file is loaded, a new player starts from a copy of the profile in the default
        /// settings, or from an empty profile when none are set.
        /// </summary>
        protected virtual Profile Profile
        {
            get
            {
                // Any read or write through Profile before Load creates this new-player profile; a
                // later Load that finds a file replaces it, dropping whatever was set on it
                // meanwhile.
                if (m_profile == null)
                {
                    var defaultProfile = m_newPlayerProfileSettings != null ? m_newPlayerProfileSettings.Profile : null;
                    // The JSON round trip gives a separate copy, so the player's changes never
                    // reach the Profile held by the default settings.
                    m_profile = defaultProfile != null
                        ? JsonUtility.FromJson<Profile>(JsonUtility.ToJson(defaultProfile))
                        : new Profile();
                }

                return m_profile;
            }
        }

        protected string DataFilePath
        {
            get
            {
                // The file sits directly in persistentDataPath; a subclass that overrides
                // DataFileName changes which file is read and written.
                return string.Format("{0}/{1}", Application.persistentDataPath, DataFileName);
            }
        }

        #endregion Properties

        #region Methods

        #region IProfileServiceProvider

        /// <summary>
        /// A missing file leaves the current profile as it is, and so does JSON that reads as null.
        /// </summary>
        public virtual void Load()
        {
            var filePath = DataFilePath;
            if (File.Exists(filePath))
            {
                // Errors from reading, decrypting or parsing are not caught here; they reach the
                // caller and the current profile stays.
                var bytes = File.ReadAllBytes(filePath);
                var text = DecryptByteData(bytes);
                var profile = JsonUtility.FromJson<Profile>(text);
                if (profile == null)
                {
                    return;
                }

                // The loaded profile replaces the current one whole; nothing from the default
                // settings is merged in.
                m_profile = profile;
            }
        }

        public virtual void Save()
        {
            // Calling Save before Load writes the new-player profile over any file already there.
            var text = JsonUtility.ToJson(Profile);
            var bytes = EncryptStringData(text);
            File.WriteAllBytes(DataFilePath, bytes);
        }

        /// <summary>
        /// The one profile can not be added to, removed or switched, so these return false.
        /// </summary>
        public virtual bool IsProfileNameValid(string _profileName)
        {
            return false;
        }

        public virtual bool IsProfileNameAlreadyExists(string _profileName)
        {
            // An exact, case-sensitive match against the one name.
            return _profileName == ProfileName;
        }

        public virtual bool CreateNewProfile(string _profileName)
        {
            return false;
        }

        public virtual bool DeleteProfile(string _profileName)
        {
            return false;
        }

        public virtual bool SetSelectedProfile(string _profileName)
        {
            return false;
        }

        public bool CheckIfUserGotLevelStartBonuses(string _levelAssetId)
        {
            return Profile.CheckIfUserGotLevelStartBonuses(_levelAssetId);
        }

        public void SetLevelStartBonusAsReceived(string _levelAssetId)
        {
            Profile.SetLevelStartBonusAsReceived(_levelAssetId);
        }

        public void LockLevel(string _levelAssetId)
        {
            var profile = Profile;
            // Locking a locked level raises no event. LastUnlockedLevelAssetId is left as it is,
            // so it can name a level that is locked again.
            if (!profile.IsLevelUnlocked(_levelAssetId))
            {
                return;
            }

            profile.LockLevel(_levelAssetId);
            EventServiceProvider.OnLevelLock(_levelAssetId);
        }

        /// <summary>
        /// A level unlocked for the first time becomes the last unlocked one.
        /// </summary>
        public void UnlockLevel(string _levelAssetId)
        {
            var profile = Profile;
            // A level locked again with LockLevel passes this check, so unlocking it once more
            // makes it the last unlocked one again.
            if (profile.IsLevelUnlocked(_levelAssetId))
            {
                return;
            }

            profile.Unlock(_levelAssetId);
            profile.LastUnlockedLevelAssetId = _levelAssetId;
            // Raised after LastUnlockedLevelAssetId is set, so handlers read the new value.
            EventServiceProvider.OnLevelUnlock(_levelAssetId);
        }

        public bool IsLevelUnlocked(string _levelAssetId)
        {
            return Profile.IsLevelUnlocked(_levelAssetId);
        }

        public bool IsLevelComplete(string _levelAssetId)
        {
            return Profile.IsLevelComplete(_levelAssetId);
        }

        public long GetLastWatchedAdTime(string _placement)
        {
            return Profile.GetLastWatchedAdTime(_placement);
        }

        public void SetLastWatchedAdTime(string _placement, long _time)
        {
            Profile.SetLastWatchedAdTime(_placement, _time);
        }

        public int GetRewardCooldown()
        {
            return Profile.RewardCooldown;
        }

        public void SetRewardCooldown(int cooldown)
        {
            Profile.RewardCooldown = cooldown;
        }

        public int GetHighScore(string _levelAssetId)
        {
            return Profile.GetHighScore(_levelAssetId);
        }

        public void SetHighScore(string _levelAssetId, int _score)
        {
            Profile.SetHighScore(_levelAssetId, _score);
        }

        public int GetStarsCount(string _levelAssetId)
        {
            return Profile.GetStarsCount(_levelAssetId);
        }

        public void SetStarsCount(string _levelAssetId, int _starsCount)
        {
            Profile.SetStarsCount(_levelAssetId, _starsCount);
        }

        public int GetRemainingBoosterUses(string _boosterId)
        {
            return Profile.GetRemainingBoosterUses(_boosterId);
        }

        /// <summary>
        /// The event carries the stored count, which the profile keeps from going below zero.
        /// </summary>
        public void SetRemainingBoosterUses(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType)
        {
            var profile = Profile;
            // The count is read before and after the write; a request that leaves the stored count
            // as it was raises no event.
            int oldRemainingUses = profile.GetRemainingBoosterUses(_boosterId);
            profile.SetRemainingBoosterUses(_boosterId, _remainingUses);
            int remainingUses = profile.GetRemainingBoosterUses(_boosterId);
            if (remainingUses == oldRemainingUses)
            {
                return;
            }

            EventServiceProvider.OnBoosterRemainingUsesChange(_boosterId, remainingUses, _changeType);
        }

        public bool IsTutorialShown(string _tutorialId)
        {
            return Profile.IsTutorialShown(_tutorialId);
        }

        public void SetTutorialAsShown(string _tutorialId)
        {
            Profile.SetTutorialAsShown(_tutorialId);
        }

        #endregion IProfileServiceProvider

        /// <summary>
        /// The profile files share the AES format of the settings file.
        /// </summary>
        protected static string DecryptByteData(byte[] _data)
        {
            return ReadWriteSettings.DecryptByteData(_data);
        }

        protected static byte[] EncryptStringData(string _data)
        {
            return ReadWriteSettings.EncryptStringData(_data);
        }

        #endregion Methods
    }
}
