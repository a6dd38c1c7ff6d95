/*
 * Holds one player's serialized save state: settings, counters in EncryptedInt and EncryptedLong
 * wrappers, and per-level, per-booster, per-tutorial and per-ad-placement records kept in arrays.
 * Any wrapper or array found null is replaced with an empty one on first access. Lookups by id
 * scan the array; on a miss they grow it by one with Array.Resize and append a new record, so even
 * reading an unknown id adds an entry. Setting a high score also recomputes
 * LastCompletedLevelAssetId.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Framework.Types;
using Game.Data;
using Game.Services;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Game.Profiles
{
	[Serializable]
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	public sealed class Profile
	{
		private static readonly string DEFAULT_PROFILE_NAME = "Player";
		
		[Serializable]
		private class LastWatchedAdTime
		{
			[SerializeField]
			private string m_placement;
			[SerializeField]
			private long m_time;
			
			public LastWatchedAdTime(string _placement, long _time)
			{
				m_placement = _placement;
				m_time = _time;
			}

			public string Placement => m_placement;

			public long Time
			{
				get => m_time;
				set
				{
					// Earlier times are ignored, so setting 100 after 150 keeps 150. An equal
					// value is accepted.
					if (value < m_time)
					{
						return;
					}

					m_time = value;
				}
			}
		}
		
		[SerializeField]
		private string m_profileName = DEFAULT_PROFILE_NAME;
		[SerializeField]
		private bool m_enableFullScreenMode = true;
		[SerializeField]
		private bool m_enableGameCursor = true;
		[SerializeField]
		private float m_soundVolume = 1f;
		[SerializeField]
		private float m_musicVolume = 1f;
		[SerializeField]
		private bool m_neverAskToRate;

		[SerializeField]
		private string m_lastPlayedLevelAssetId;
		
		[SerializeField]
		private bool m_isStartComicsShowed;
		[SerializeField]
		private bool m_isWasRated;
		[SerializeField]
		private bool m_isFinishShowed;
		[SerializeField]
		private EncryptedInt m_lives;
		[SerializeField]
		private EncryptedInt m_coins;
		[SerializeField]
		private ProfileBoosterData[] m_boosterDataArray;
		[SerializeField]
		private ProfileLevelData[] m_levelDataArray;
		[SerializeField]
		private ProfileTutorialData[] m_tutorialDataArray;
		[SerializeField]
		private string m_lastUnlockedLevelAssetId;
		[SerializeField]
		private string m_lastAppVersion;
		[SerializeField]
		private string m_lastAppRateDataTime;
		[SerializeField]
		private string m_lastCompletedLevelAssetId;
		[SerializeField] private bool _isBoughtInapp;
		[SerializeField]
		private LastWatchedAdTime[] m_lastWatchedAdTimeArray;

		[SerializeField]
		private EncryptedLong m_lastTimeRewardWasGiven;
		
		[SerializeField]
		private EncryptedInt m_rewardSequenceNumber;
		
		
		[SerializeField]
		private string m_build;
		
		[SerializeField]
		private string m_version;

		[SerializeField] 
		private int _rewardCooldown;
		
		[SerializeField]
		private int _lastAppRateLevel;

		#region for_register_timer
		[SerializeField]
		private long _timeLiveChanged;

		[SerializeField]
		private long _timeLiveAdd;
		#endregion

		[SerializeField]
		private EncryptedLong m_firstEnterDate;

		public Profile()
		{
		}

		public Profile(string _profileName)
		{
			m_profileName = _profileName;
		}

		public string Name => m_profileName;

		public bool IsBoughtInapp
		{
			get { return _isBoughtInapp; }
			set { _isBoughtInapp = value; }
		}

		public bool EnableFullScreenMode
		{
			get { return m_enableFullScreenMode;}
			set { m_enableFullScreenMode = value; }
		}

		public bool EnableGameCursor
		{
			get { return m_enableGameCursor; }
			set { m_enableGameCursor = value; }
		}

		/// <summary>
		/// Volumes are clamped to the range 0 to 1, so 1.4 is stored as 1 and -0.2 as 0.
		/// </summary>
		public float SoundVolume
		{
			get { return m_soundVolume; }
			set { m_soundVolume = Mathf.Clamp01(value); }
		}

		public float MusicVolume
		{
			get { return m_musicVolume; }
			set { m_musicVolume = Mathf.Clamp01(value);}
		}

		public bool IsWasRated
		{
			get { return m_isWasRated; }
			set { m_isWasRated = value; }
		}

		public string LastRateAppVersion
		{
			set { m_lastAppVersion = value; }
		}
		
		/// <summary>
		/// Stored as text written by DateTime.ToString and read back with TryParse, both using the
		/// current culture. Missing or unparsable text yields default(DateTime).
		/// </summary>
		public DateTime LastAppRateDataTime
		{
			get
			{
				DateTime.TryParse(m_lastAppRateDataTime, out var date);
				return date;
			}
			
			set { m_lastAppRateDataTime = value.ToString();}
		}

		public bool NeverAskToRate
		{
			// The stored flag applies only while the version saved through LastRateAppVersion
			// equals the running ApplicationVersion. After the version changes, the getter returns
			// false.
			get
			{
				return m_lastAppVersion == Singleton<ServiceLocator>.Instance.GameServiceProvider.GlobalSettings.ApplicationVersion ? 
					m_neverAskToRate : false;
			}
			set { m_neverAskToRate = value;}
		}

		public bool IsStartComicsShowed
		{
			get { return m_isStartComicsShowed; }
			set { m_isStartComicsShowed = value; }
		}

		public bool IsFinishShowed
		{
			get { return m_isFinishShowed; }
			set { m_isFinishShowed = value; }
		}

		public long TimeLiveLostChanged
		{
			get => _timeLiveChanged; 
			set { _timeLiveChanged = value; }
		}

		public long LastTimeRewardWasGiven
		{
			get
			{
				// Replaces a null wrapper with a new EncryptedLong before reading it. Lives,
				// Coins, RewardSequenceNumber and FirstEnterDate follow the same pattern.
				if (m_lastTimeRewardWasGiven == null)
				{
					m_lastTimeRewardWasGiven = new EncryptedLong();
				}

				return m_lastTimeRewardWasGiven.Value;
			}
			set
			{
				// Creates the wrapper if no read has done so yet.
				if (m_lastTimeRewardWasGiven == null)
				{
					m_lastTimeRewardWasGiven = new EncryptedLong();
				}

				m_lastTimeRewardWasGiven.Value = value;
			}
		}

		public int RewardSequenceNumber
		{
			get
			{
				if (m_rewardSequenceNumber == null)
				{
					m_rewardSequenceNumber = new EncryptedInt();
				}

				return m_rewardSequenceNumber.Value;
			}

			set
			{
				if (m_rewardSequenceNumber == null)
				{
					m_rewardSequenceNumber = new EncryptedInt();
				}

				m_rewardSequenceNumber.Value = value;
			}
		}
		
		public int Lives
		{
			get
			{
				if (m_lives == null)
				{
					m_lives = new EncryptedInt();
				}

				return m_lives.Value;
			}
			set
			{
				if (m_lives == null)
				{
					m_lives = new EncryptedInt();
				}

				m_lives.Value = value;
			}
		}

		public int Coins
		{
			get
			{
				if (m_coins == null)
				{
					m_coins = new EncryptedInt();
				}
				return m_coins.Value;
			}
			set
			{
				if (m_coins == null)
				{
					m_coins = new EncryptedInt();
				}

				m_coins.Value = value;
			}
		}

		public string LastPlayedLevelAssetId
		{
			get => m_lastPlayedLevelAssetId;
			set => m_lastPlayedLevelAssetId = value;
		}

		public string LastUnlockedLevelAssetId
		{
			get => m_lastUnlockedLevelAssetId;
			set => m_lastUnlockedLevelAssetId = value;
		}

		public string LastCompletedLevelAssetId
		{
			get => m_lastCompletedLevelAssetId;
			set => m_lastCompletedLevelAssetId = value;
		}

		/// <summary>
		/// Each private array accessor turns a null field into an empty array, which the Add
		/// methods then grow.
		/// </summary>
		private LastWatchedAdTime[] LastWatchedAdTimeArray
		{
			get
			{
				if (m_lastWatchedAdTimeArray == null)
				{
					m_lastWatchedAdTimeArray = new LastWatchedAdTime[0];
				}

				return m_lastWatchedAdTimeArray;
			}
		}

		private ProfileBoosterData[] BoosterDataArray
		{
			get
			{
				if (m_boosterDataArray == null)
				{
					m_boosterDataArray = new ProfileBoosterData[0];
				}

				return m_boosterDataArray;
			}
		}

		private ProfileLevelData[] LevelDataArray
		{
			get
			{
				if (m_levelDataArray == null)
				{
					m_levelDataArray = new ProfileLevelData[0];
				}

				return m_levelDataArray;
			}
		}

		private ProfileTutorialData[] TutorialDataArray
		{
			get
			{
				if (m_tutorialDataArray == null)
				{
					m_tutorialDataArray = new ProfileTutorialData[0];
				}

				return m_tutorialDataArray;
			}
		}

		public string Build
		{
			get => m_build;
			set => m_build = value;
		}

		public string Version
		{
			get => m_version;
			set => m_version = value;
		}

		public long FirstEnterDate
		{
			get
			{
				if (m_firstEnterDate == null)
				{
					m_firstEnterDate = new EncryptedLong();
				}

				return m_firstEnterDate.Value;
			}
			set
			{
				if (m_firstEnterDate == null)
				{
					m_firstEnterDate = new EncryptedLong();
				}

				m_firstEnterDate.Value = value;
			}
		}

		public int RewardCooldown
		{
			get => _rewardCooldown;
			set => _rewardCooldown = value;
		}

		public int LastAppRateLevel
		{
			get => _lastAppRateLevel;
			set => _lastAppRateLevel = value;
		}

		/// <summary>
		/// Validates booster and level records. Tutorial and ad records are not validated.
		/// </summary>
		public void OnValidate()
		{
			foreach (var boosterData in BoosterDataArray)
			{
				boosterData.OnValidate();
			}

			foreach (var levelData in LevelDataArray)
			{
				levelData.OnValidate();
			}
		}

		/// <summary>
		/// GetLevelData adds a record for an unknown id, so the first query for a level reads that
		/// new record's flag and leaves the entry in the profile.
		/// </summary>
		public bool CheckIfUserGotLevelStartBonuses(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return true;
			}

			return levelData.StartBonusesReceived;
		}

		public void SetLevelStartBonusAsReceived(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return;
			}

			levelData.StartBonusesReceived = true;
		}

		public void LockLevel(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return;
			}

			levelData.IsUnlocked = false;
		}

		/// <summary>
		/// Locking or unlocking an id that has no record first appends a record for it.
		/// </summary>
		public void Unlock(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return;
			}

			levelData.IsUnlocked = true;
		}

		public bool IsLevelUnlocked(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return false;
			}

			return levelData.IsUnlocked;
		}

		public int GetRemainingBoosterUses(string _boosterId)
		{
			var boosterData = GetBoosterData(_boosterId);
			if (boosterData == null)
			{
				return 0;
			}

			return boosterData.RemainingUses;
		}

		public void SetRemainingBoosterUses(string _boosterId, int _value)
		{
			var boosterData = GetBoosterData(_boosterId);
			if (boosterData == null)
			{
				return;
			}

			boosterData.RemainingUses = _value;
		}

		/// <summary>
		/// An unknown placement gets a new record with time 0, so the first read returns 0.
		/// </summary>
		public long GetLastWatchedAdTime(string _placement)
		{
			var lastWatchedAdData = GetLastWatchedAdData(_placement);
			if (lastWatchedAdData == null)
			{
				return 0;
			}

			return lastWatchedAdData.Time;
		}

		public void SetLastWatchedAdTime(string placement, long time)
		{
			var lastWatchedAdData = GetLastWatchedAdData(placement);
			if (lastWatchedAdData == null)
			{
				return;
			}

			// Goes through LastWatchedAdTime.Time, so a time older than the stored one is dropped.
			lastWatchedAdData.Time = time;
		}

		#region SaveData

		public void SetHighScore(string _levelAssetId, int _score)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return;
			}

			// HighScore's setter rejects lower values, so this can only raise the stored score.
			// The completed-level id is refreshed either way.
			levelData.HighScore = _score;
			RefreshCompletedLevelAssetId();
		}

		public int GetHighScore(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return 0;
			}

			return levelData.HighScore;
		}

		public int GetStarsCount(string _levelAssetId)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return 0;
			}

			return levelData.StarsCount;
		}

		public void SetStarsCount(string _levelAssetId, int _starsCount)
		{
			var levelData = GetLevelData(_levelAssetId);
			if (levelData == null)
			{
				return;
			}

			levelData.StarsCount = _starsCount;
		}

		/// <summary>
		/// Walks the level records from the end and takes the first completed one, which is the
		/// completed record added latest. With records A(120), B(0), C(40) it picks C; with none
		/// completed the id becomes empty.
		/// </summary>
		public void RefreshCompletedLevelAssetId()
		{
			var levelDataArray = LevelDataArray;
			var levelNum = levelDataArray.Length;
			for (int i = levelNum - 1; i >= 0; i--)
			{
				var levelData = levelDataArray[i];
				if (IsLevelComplete(levelData))
				{
					LastCompletedLevelAssetId = levelData.LevelAssetId;
					return;
				}
			}

			LastCompletedLevelAssetId = string.Empty;
		}

		/// <summary>
		/// A level counts as completed once any positive high score is stored.
		/// </summary>
		public bool IsLevelComplete(ProfileLevelData _levelData)
		{
			return _levelData.HighScore > 0;
		}

		public bool IsLevelComplete(string _levelAssetId)
		{
			return GetHighScore(_levelAssetId) > 0;
		}
		
		/// <summary>
		/// An unseen tutorial id gets a new record on first query and reports false.
		/// </summary>
		public bool IsTutorialShown(string _tutorialId)
		{
			var menuTutData = GetTutorialData(_tutorialId);
			return menuTutData.IsShown;
		}

		public void SetTutorialAsShown(string _tutorialId)
		{
			var menuTutData = GetTutorialData(_tutorialId);
			menuTutData.IsShown = true;
		}

		#endregion

		private LastWatchedAdTime GetLastWatchedAdData(string _placement)
		{
			int length = LastWatchedAdTimeArray.Length;
			for (int i = 0; i < length; i++)
			{
				var adData = LastWatchedAdTimeArray[i];
				if (adData.Placement == _placement)
				{
					return adData;
				}
			}

			return AddLastWatchedAdData(_placement);
		}

		/// <summary>
		/// Each miss grows the array by exactly one, copying the existing entries.
		/// </summary>
		private LastWatchedAdTime AddLastWatchedAdData(string _placement)
		{
			var adData = new LastWatchedAdTime(_placement, 0);

			int length = LastWatchedAdTimeArray.Length + 1;
			Array.Resize(ref m_lastWatchedAdTimeArray, length);
			LastWatchedAdTimeArray[length - 1] = adData;

			return adData;
		}

		private ProfileTutorialData GetTutorialData(string _levelAssetId)
		{
			for (int i = 0; i < TutorialDataArray.Length; i++)
			{
				var tutorialData = TutorialDataArray[i];
				// The parameter carries a tutorial id and is compared by exact string equality.
				if (tutorialData.TutorialId == _levelAssetId)
				{
					return tutorialData;
				}
			}

			return AddTutorialData(_levelAssetId);
		}

		private ProfileTutorialData AddTutorialData(string _levelAssetId)
		{
			var tutorialData = new ProfileTutorialData {TutorialId = _levelAssetId};

			int length = TutorialDataArray.Length + 1;
			Array.Resize(ref m_tutorialDataArray, length);
			TutorialDataArray[length - 1] = tutorialData;

			return tutorialData;
		}

		private ProfileBoosterData GetBoosterData(string _boosterId)
		{
			for (int i = 0; i < BoosterDataArray.Length; i++)
			{
				var boosterData = BoosterDataArray[i];
				if (boosterData.BoosterId == _boosterId)
				{
					return boosterData;
				}
			}

			return AddBoosterData(_boosterId);
		}

		private ProfileBoosterData AddBoosterData(string _boosterId)
		{
			var boosterData = new ProfileBoosterData {BoosterId = _boosterId};

			// Reads the field directly. This relies on GetBoosterData having already read
			// BoosterDataArray, which replaced a null field with an empty array.
			int length = m_boosterDataArray.Length + 1;
			Array.Resize(ref m_boosterDataArray, length);
			m_boosterDataArray[m_boosterDataArray.Length - 1] = boosterData;

			return boosterData;
		}

		private ProfileLevelData GetLevelData(string _levelAssetId)
		{
			for (int i = 0; i < LevelDataArray.Length; i++)
			{
				var playerLevelData = LevelDataArray[i];
				if (playerLevelData.LevelAssetId == _levelAssetId)
				{
					return playerLevelData;
				}
			}

			return AddLevelData(_levelAssetId);
		}

		private ProfileLevelData AddLevelData(string _levelAssetId)
		{
			var playerLevelData = new ProfileLevelData {LevelAssetId = _levelAssetId};

			// Like AddBoosterData, this relies on GetLevelData having read LevelDataArray first,
			// so the field is not null here.
			int length = m_levelDataArray.Length + 1;
			Array.Resize(ref m_levelDataArray, length);
			m_levelDataArray[m_levelDataArray.Length - 1] = playerLevelData;

			return playerLevelData;
		}
	}
}
