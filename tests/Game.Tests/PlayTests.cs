using System.Linq;
using Game.Chips;
using Game.Fields;
using Game.Gameplays;
using Game.Levels;
using Game.Panels;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The gameplay jobs: start a level, play, special chips, customers, boosters, win, lose,
    /// tutorial, and the field's rules they rest on.
    /// </summary>
    public sealed class PlayTests : SceneTest
    {
        /// <summary>
        /// Sliding the red chip at (3,2) left lines up three reds in row 2; no other swap matches
        /// on this side of the board.
        /// </summary>
        private static readonly string[] s_rows = { "GBGBG", "BGBGB", "RRGRB", "GBGBG", "BGBGB" };

        private const string NOBODY = "Prefabs/Chips/YellowSimpleChip;9;9";

        private PlayScene m_scene;

        public PlayTests()
        {
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            m_log.Clear();
        }

        #region Jobs

        [Fact]
        public void LevelButtonAndPlayButtonStartTheLevelFromItsBundle()
        {
            m_scene = new PlayScene(s_rows, 20, NOBODY);
            Step(2);
            var holder = new GameObject("LevelButton");
            holder.SetActive(false);
            var levelButton = holder.AddComponent<LevelButton>();
            PlayScene.Set(levelButton, "m_levelNumberValue", 1);
            PlayScene.Set(levelButton, "m_globalSettnings", m_scene.GlobalSettings);
            Host.Prefabs.Bake(holder);
            holder.SetActive(true);

            levelButton.Button.onClick.Invoke();
            Step(40);
            Object.FindObjectOfType<LevelPanel>().OnPlayButtonClick();
            Step(150);

            var level = Object.FindObjectOfType<Level>();
            var field = (SquareField)level.Field;
            Assert.Equal(PlayScene.LEVEL1, m_scene.Game.CurrentLevelId);
            Assert.Equal(new[] { 5, 5 }, new[] { field.ColumnCount, field.RowCount });
            Assert.Equal("Prefabs/Chips/RedSimpleChip", field.GetChip(3, 2).AssetId);
            var gameplay = (CustomersGameplay)level.Gameplay;
            Assert.Equal(20, gameplay.MovesCounter.MaxValue);
            Assert.Equal(1, gameplay.CustomersCounter.MaxValue);
            Assert.NotNull(Object.FindObjectOfType<CustomersGameplayPanel>());
            Assert.Equal(PlayScene.LEVEL1, SavedProfile().LastPlayedLevelAssetId);
            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: LevelStarted"));
            Assert.DoesNotContain(m_log, line => line.Contains("Exception"));
        }

        #endregion

        #region Helpers

        /// <summary>The profile as saved on disk, read by a provider of its own.</summary>
        private IProfileServiceProvider SavedProfile()
        {
            var provider = new GameObject("SavedProfile").AddComponent<DefaultProfileServiceProvider>();
            provider.Load();
            return provider;
        }

        #endregion
    }
}
