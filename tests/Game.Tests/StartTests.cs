/*
 * Loads the boot scene, runs 30 steps, then checks that the profile was written to the data folder
 * with the boot scene's version and build and a recent first-enter date, and that a GameStarted
 * event for level 1 was logged.
 */
using System;
using System.IO;
using Game.Host;
using Game.Services;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start as the host joins it: the boot scene loaded, its first second of frames.
    /// </summary>
    public sealed class StartTests : SceneTest
    {
        [Fact]
        public void StartSavesTheProfileAndSendsGameStarted()
        {
            EntryPoint entryPoint = BootScene.Load();
            Step(30);

            DefaultProfileServiceProvider saved = Add<DefaultProfileServiceProvider>();
            Assert.True(File.Exists(Path.Combine(m_dataFolder, saved.DataFileName)));
            saved.Load();
            Assert.Equal(BootScene.APPLICATION_VERSION, saved.Version);
            Assert.Equal(BootScene.APPLICATION_BUILD, saved.Build);
            // FirstEnterDate is read as ticks and must fall between yesterday's midnight and
            // today's, inclusive.
            Assert.InRange(new DateTime(saved.FirstEnterDate), DateTime.Today.AddDays(-1), DateTime.Today);
            Assert.Contains("Analytics.CustomEvent: GameStarted {level_num=1}", m_log);
            Assert.True(entryPoint == null);
        }
    }
}
