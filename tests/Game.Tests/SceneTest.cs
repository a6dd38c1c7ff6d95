using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Like a Unity play-mode test: a fresh scene, a data folder of its own, frames stepped by hand.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly List<string> m_log = new List<string>();
        protected readonly string m_dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected SceneTest()
        {
            EngineLoop.Clear();
            Directory.CreateDirectory(m_dataFolder);
            Application.persistentDataPath = m_dataFolder;
            Debug.Logged += m_log.Add;
        }

        public void Dispose()
        {
            Debug.Logged -= m_log.Add;
            // Also puts back what a test set on Application, dataPath among it.
            EngineLoop.Clear();
            Directory.Delete(m_dataFolder, true);
        }

        protected static void Step(int _frames = 1, float _deltaTime = 1f / 30f)
        {
            for (int i = 0; i < _frames; i++)
            {
                EngineLoop.Step(_deltaTime);
            }
        }

        protected static T Add<T>(string _name = null) where T : Component
        {
            return new GameObject(_name ?? typeof(T).Name).AddComponent<T>();
        }
    }
}
