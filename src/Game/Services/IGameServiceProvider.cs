/*
 * Exposes game-wide settings, display and input flags, and the current level. It also runs
 * transitions between the splash, title, map and game states, and each transition returns a Unity
 * YieldInstruction that a coroutine can yield on until it finishes.
 */
using Game.Audio;
using Game.Levels;
using Game.Settings;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Game.Services {
	public interface IGameServiceProvider : IServiceProvider {
		bool EnableFullScreenMode { get; set; }
		bool EnableGameCursor { get; set; }
		bool IsFocusOnLastCompletedLevel { get; }
		bool ShowDialogs { get; set; }
		string CurrentLevelId { get; }
		StarsSettings StarsSettings { get; }
		GameSettings GameSettings { get; }
		GlobalSettings GlobalSettings { get; }
		PackInfoList PackInfoList { get; }
		AudioPlaylist MapAudioPlaylist { get; }
		bool UserInput { get; set; }
		/// <summary>
		/// Transitions that end in the game take the target level id, while those ending in the
		/// map, splash or title take none.
		/// </summary>
		YieldInstruction DoTransitionFromGameToGame(string _levelId);
		YieldInstruction DoTransitionFromGameToMap();
		YieldInstruction DoTransitionFromMapToGame(string _levelId);
		YieldInstruction DoTransitionFromNoneToMap();
		YieldInstruction DoTransitionFromNoneToGame(string _levelId);
		YieldInstruction DoTransitionFromNoneToSplash();
		YieldInstruction DoTransitionFromSplashToMap();
		YieldInstruction DoTransitionFromSplashToGame(string _levelId);
		YieldInstruction DoTransitionFromMapToTitle();
	}
}
