using System;
using System.IO;
using System.Reflection;
using Framework.Types;
using Game.Editions;
using Game.Services;
using UnityEngine;

namespace Game.Host
{
    /// <summary>
    /// Plays Unity's part for the boot scene: loads it, steps frames of 1/30 s until the game waits
    /// for the player (a screen has taken input for a second) or for the given number of frames, then
    /// quits. The game's log goes to the console; the host's own lines start with "Host:".
    /// </summary>
    public static class Program
    {
        private const float FRAME_TIME = 1f / 30f;
        private const int FRAMES_DEFAULT = 300;
        private const int SETTLED_FRAMES = 30;

        public static int Main(string[] _args)
        {
            string dataFolder = _args.Length > 0 ? _args[0] : Environment.GetEnvironmentVariable("GAME_DATA_FOLDER");
            int frames = FRAMES_DEFAULT;
            if (string.IsNullOrEmpty(dataFolder) || (_args.Length > 1 && !int.TryParse(_args[1], out frames)))
            {
                Console.Error.WriteLine("Usage: Host <data folder> [frames]   (or set GAME_DATA_FOLDER)");
                return 1;
            }

            // The profile and Settings.bin are written here.
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            Console.WriteLine("Host: data folder " + Application.persistentDataPath);

            BootScene.Load();
            Console.WriteLine("Host: edition " + (Edition.HasData ? Edition.Data.EditionName + " (" + Edition.Data.ForcedLanguageCode + ")" : "none"));
            ServiceLocator services = Singleton<ServiceLocator>.Instance;
            foreach (PropertyInfo service in typeof(ServiceLocator).GetProperties())
            {
                object provider = service.GetValue(services);
                Console.WriteLine("Host: registered " + service.Name + ": " + (provider == null ? "none" : provider.GetType().Name));
            }

            int frame = 0;
            int settledFrames = 0;
            while (frame < frames && settledFrames < SETTLED_FRAMES)
            {
                EngineLoop.Step(FRAME_TIME);
                frame++;
                settledFrames = BootScene.IsWaitingForPlayer ? settledFrames + 1 : 0;
            }
            Console.WriteLine(settledFrames < SETTLED_FRAMES
                ? "Host: stopped after " + frame + " frames."
                : "Host: the game waits for the player (frame " + frame + ").");
            PrintSavedProfile();

            // Quitting: Unity destroys the scene's objects, and their OnDestroy runs.
            EngineLoop.Clear();
            return 0;
        }

        /// <summary>
        /// Reads the saved profile back through a provider of its own, as the next start will.
        /// </summary>
        private static void PrintSavedProfile()
        {
            DefaultProfileServiceProvider saved = new GameObject("SavedProfile").AddComponent<DefaultProfileServiceProvider>();
            string path = Path.Combine(Application.persistentDataPath, saved.DataFileName);
            if (!File.Exists(path))
            {
                Console.WriteLine("Host: no profile saved at " + path);
                return;
            }
            saved.Load();
            Console.WriteLine("Host: profile saved at " + path + ": version " + saved.Version + " (" + saved.Build + "), first enter "
                + new DateTime(saved.FirstEnterDate).ToString("yyyy-MM-dd") + ", lives " + saved.Lives + ", coins " + saved.Coins);
        }
    }
}
