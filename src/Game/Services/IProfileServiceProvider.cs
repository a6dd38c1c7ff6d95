/*
 * Player profile store. Named profiles can be validated, created, deleted and selected, and a
 * string-carrying OnPlayerProfileChanged event is exposed. The profile holds settings, coins,
 * lives, rating-prompt state, reward and ad timing, and per-level progress keyed by level asset
 * id, such as unlocks, stars, high scores and start bonuses. Load and Save work on the profile
 * data as a whole.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;
using Game.Types;

namespace Game.Services {
	public interface IProfileServiceProvider : IServiceProvider {
		event Action<string> OnPlayerProfileChanged;
		string ProfileName { get; }
		int MaxProfileNameLength { get; }
		string[] AllProfileNames { get; }
		int ProfilesCount { get; }
		bool IsBoughtInapp { get; set; }
		bool EnableFullScreenMode { get; set; }
		bool EnableGameCursor { get; set; }
		float SoundVolume { get; set; }
		float MusicVolume { get; set; }
		bool IsStartComicsShowed { get; set; }
		bool NeverAskToRate { get; set; }
		bool IsWasRated { get; set; }
		/// <summary>
		/// LastAppRateDataTime is a DateTime, while TimeLiveLost, FirstEnterDate,
		/// LastTimeRewardWasGiven and ad watch times are long values whose unit the interface
		/// leaves open.
		/// </summary>
		DateTime LastAppRateDataTime { get; set; }
		long TimeLiveLost { get; set; }
		/// <summary>
		/// LastRateAppVersion is write-only: it has a setter but no getter.
		/// </summary>
		string LastRateAppVersion { set; }
		bool IsLivesMax { get; }
		int Lives { get; set; }
		int Coins { get; set; }
		string LastPlayedLevelAssetId { get; set; }
		/// <summary>
		/// Unlike LastPlayedLevelAssetId, the last unlocked, last completed and first level ids are
		/// read-only here.
		/// </summary>
		string LastUnlockedLevelAssetId { get; }
		string LastCompletedLevelAssetId { get; }
		string FirstLevelAssetId { get; }
		long LastTimeRewardWasGiven { get; set; }
		int RewardSequenceNumber { get; set; }
		string Build { get; set; }
		string Version { get; set; }
		long FirstEnterDate { get; set; }
		int LastAppRateLevel { get; set; }
		/// <summary>
		/// The profile-management methods report their outcome as a bool instead of throwing
		/// through the signature.
		/// </summary>
		bool IsProfileNameValid(string _profileName);
		bool IsProfileNameAlreadyExists(string _profileName);
		bool CreateNewProfile(string _profileName);
		bool DeleteProfile(string _profileName);
		bool SetSelectedProfile(string _profileName);
		/// <summary>
		/// CheckIfUserGotLevelStartBonuses pairs with SetLevelStartBonusAsReceived for the same
		/// level asset id.
		/// </summary>
		bool CheckIfUserGotLevelStartBonuses(string _levelAssetId);
		void SetLevelStartBonusAsReceived(string _levelAssetId);
		void LockLevel(string _levelAssetId);
		void UnlockLevel(string _levelAssetId);
		bool IsLevelUnlocked(string _levelAssetId);
		bool IsLevelComplete(string _levelAssetId);
		long GetLastWatchedAdTime(string _placement);
		void SetLastWatchedAdTime(string _placement, long _time);
		int GetRewardCooldown();
		void SetRewardCooldown(int cooldown);
		int GetHighScore(string _levelAssetId);
		void SetHighScore(string _levelAssetId, int _score);
		int GetStarsCount(string _levelAssetId);
		void SetStarsCount(string _levelAssetId, int _starsCount);
		int GetRemainingBoosterUses(string _boosterId);
		/// <summary>
		/// Takes the same change type that IEventServiceProvider.OnBoosterRemainingUsesChange
		/// reports.
		/// </summary>
		void SetRemainingBoosterUses(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType);
		bool IsTutorialShown(string _tutorialId);
		void SetTutorialAsShown(string _tutorialId);
		void Load();
		void Save();
	}
}
