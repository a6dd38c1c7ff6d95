/*
 * Drives whole gameplay flows through a simulated scene and checks their outcomes. Each test
 * builds a PlayScene from row strings (top row first), a move limit, a customer spec, a booster
 * spec, a time limit and a refill flag, then enters level 1 from the map and waits for the goal
 * panel to come and go. Player input is made by placing the mouse over a cell and pressing or
 * releasing the button across stepped frames, and game time moves only through Step, mostly in
 * 0.05-second frames. Assertions read the field, the level's counters, a freshly loaded saved
 * profile and the shared m_log lines. m_scene must be set before EnterLevel or any helper that
 * reads it.
 */
using System.Linq;
using Game.Host;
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

        /// <summary>
        /// Customer spec in the same form as the one in the customer test (chip asset, then two
        /// counts); the yellow chips it asks for do not appear in s_rows.
        /// </summary>
        private const string NOBODY = "Prefabs/Chips/YellowSimpleChip;9;9";

        /// <summary>
        /// Set by each test, through StartLevel or directly; EnterLevel and the asserts on Profile,
        /// Game, prices and levels read it.
        /// </summary>
        private PlayScene m_scene;

        public PlayTests()
        {
            // Runs the assembly's runtime-initialize methods as a player start would, before any
            // scene is built.
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            // Cleared after initialization so that log asserts see only lines written by the test
            // itself.
            m_log.Clear();
        }

        #region Jobs

        [Fact]
        public void LevelButtonAndPlayButtonStartTheLevelFromItsBundle()
        {
            // Built directly rather than through StartLevel, because this test enters the level
            // through the map's buttons.
            m_scene = new PlayScene(s_rows, 20, NOBODY);
            Step(2);
            var holder = new GameObject("LevelButton");
            // Kept inactive while its fields are set and the prefab baked, so the button's Awake
            // and OnEnable run only on activation, with the level number and settings already in
            // place.
            holder.SetActive(false);
            var levelButton = holder.AddComponent<LevelButton>();
            Prefabs.Set(levelButton, "m_levelNumberValue", 1);
            Prefabs.Set(levelButton, "m_globalSettnings", m_scene.GlobalSettings);
            Host.Prefabs.Bake(holder);
            holder.SetActive(true);

            // The level button opens the LevelPanel; its play button then starts the transition,
            // and the frame counts give the panel and the level time to appear.
            levelButton.Button.onClick.Invoke();
            Step(40);
            Object.FindObjectOfType<LevelPanel>().OnPlayButtonClick();
            Step(150);

            var level = Object.FindObjectOfType<Level>();
            var field = (SquareField)level.Field;
            Assert.Equal(PlayScene.LEVEL1, m_scene.Game.CurrentLevelId);
            Assert.Equal(new[] { 5, 5 }, new[] { field.ColumnCount, field.RowCount });
            // Rows count from the bottom, so row 2 is s_rows[2] ("RRGRB") and column 3 is its
            // fourth letter, a red.
            Assert.Equal("Prefabs/Chips/RedSimpleChip", field.GetChip(3, 2).AssetId);
            var gameplay = (CustomersGameplay)level.Gameplay;
            // The level's 20 moves are raised by the edition's extra moves.
            Assert.Equal(20 + Editions.Edition.Data.AdditionalMoves, gameplay.MovesCounter.MaxValue);
            Assert.Equal(1, gameplay.CustomersCounter.MaxValue);
            Assert.NotNull(Object.FindObjectOfType<CustomersGameplayPanel>());
            // Read back from disk, so this checks what was saved, not only the in-memory profile.
            Assert.Equal(PlayScene.LEVEL1, SavedProfile().LastPlayedLevelAssetId);
            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: LevelStarted"));
            Assert.DoesNotContain(m_log, line => line.Contains("Exception"));
        }

        [Fact]
        public void SwapThatLinesUpThreeDestroysThemScoresCountsAMoveAndRefills()
        {
            var level = StartLevel(s_rows, 20, NOBODY);
            var field = (SquareField)level.Field;
            // After the slide the red from (3,2) sits at (2,2), making three reds with (0,2) and
            // (1,2).
            var reds = new[] { field.GetChip(0, 2), field.GetChip(1, 2), field.GetChip(3, 2) };
            var green = field.GetChip(2, 2);

            Slide(field, 3, 2, 2, 2);
            Step(100, 0.05f);

            // Compared with == null so that Unity's destroyed-object equality applies; a plain
            // null check would see the destroyed chip as still present.
            Assert.All(reds, chip => Assert.True(chip == null));
            // The single match of three is expected to score 30.
            Assert.Equal(30, level.ScoreCounter.CurrentValue);
            Assert.Equal(1, level.Gameplay.MovesCounter.CurrentValue);
            // The green that took the red's place was in no match and stays where it landed.
            Assert.Same(green, field.GetChip(3, 2));
            // With refill on, every one of the 25 cells holds a chip again.
            for (int column = 0; column < 5; column++)
            {
                for (int row = 0; row < 5; row++)
                {
                    Assert.NotNull(field.GetChip(column, row));
                }
            }
        }

        [Fact]
        public void SwapThatMatchesNothingBumpsTheChipsBackWithoutAMove()
        {
            var level = StartLevel(s_rows, 20, NOBODY);
            var field = (SquareField)level.Field;
            var left = field.GetChip(0, 0);
            var right = field.GetChip(1, 0);

            // Swapped, the bottom row's B and G make at most two alike in any line, so the chips
            // go back.
            Slide(field, 0, 0, 1, 0);
            Step(40, 0.05f);

            Assert.Same(left, field.GetChip(0, 0));
            Assert.Same(right, field.GetChip(1, 0));
            // A swap that is undone counts no move and scores nothing.
            Assert.Equal(0, level.Gameplay.MovesCounter.CurrentValue);
            Assert.Equal(0, level.ScoreCounter.CurrentValue);
        }

        [Fact]
        public void FourInARowTurnIntoTheSpecialChipTheirTemplateNames()
        {
            // The R at (2,3) slides down into (2,2), giving four reds across row 2, columns 0 to
            // 3.
            var level = StartLevel(new[] { "GBGBG", "BPRGB", "RRGRB", "GBGBG", "BGBGB" }, 20, NOBODY);
            var field = (SquareField)level.Field;
            var reds = new[] { field.GetChip(0, 2), field.GetChip(1, 2), field.GetChip(2, 3), field.GetChip(3, 2) };

            Slide(field, 2, 3, 2, 2);
            Step(100, 0.05f);

            Assert.All(reds, chip => Assert.True(chip == null));
            // The bomb is created at the cell the red slid into.
            var bomb = field.GetChip(2, 2);
            Assert.IsType<HorizontalLineBombChip>(bomb);
            // The bomb keeps the matched chips' colour.
            Assert.Equal(Framework.Types.EColor.Red, bomb.Color);
            Assert.Equal(1, level.Gameplay.MovesCounter.CurrentValue);
        }

        [Fact]
        public void LineBombInAMatchBlastsItsWholeRow()
        {
            var level = StartLevel(new[] { "GBGBG", "BGBGB", "hRGRB", "GBGBG", "BGBGB" }, 20, NOBODY);
            var field = (SquareField)level.Field;
            // Taken before the swap: (2,2)'s green moves to (3,2) and (4,2) is blue; neither is in
            // the match, so their loss shows that the whole row was blasted.
            var rowEnd = new[] { field.GetChip(2, 2), field.GetChip(4, 2) };
            // Row 1, just below, is outside the blast and keeps its chips.
            var below = new[] { field.GetChip(3, 1), field.GetChip(4, 1) };

            Slide(field, 3, 2, 2, 2);
            Step(100, 0.05f);

            Assert.All(rowEnd, chip => Assert.True(chip == null));
            Assert.All(below, chip => Assert.True(chip != null));
        }

        /// <summary>
        /// A full collector spends its charge on the next clear beside it and turns up to three
        /// chips it takes into its generated chip; with two on the field it takes those two.
        /// </summary>
        [Fact]
        public void CollectorWithFewerThanThreeChipsToTakeReplacesThoseItFinds()
        {
            // The c at (1,1) is the collector; the Y chips at (0,0) and (4,0) are the only yellows
            // it can take.
            var level = StartLevel(new[] { "GBGBG", "BGBGB", "RRGRB", "GcGBG", "YGBGY" }, 20, NOBODY);
            var field = (SquareField)level.Field;
            var yellows = new[] { field.GetChip(0, 0), field.GetChip(4, 0) };
            // Three blasts fill the collector at (1,1); the red clear above it spends the charge.
            for (int i = 0; i < 3; i++)
            {
                ((IBlastReaction)field.GetChip(1, 1)).DoReact();
                Step();
            }

            Slide(field, 3, 2, 2, 2);
            Step(100, 0.05f);

            // The original yellow chips are destroyed, and new line bombs take their cells.
            Assert.All(yellows, chip => Assert.True(chip == null));
            Assert.Equal("Prefabs/Chips/YellowHorizontalLineBombChip", field.GetChip(0, 0).AssetId);
            Assert.Equal("Prefabs/Chips/YellowHorizontalLineBombChip", field.GetChip(4, 0).AssetId);
            Assert.DoesNotContain(m_log, line => line.Contains("Exception"));
        }

        [Fact]
        public void RedsACustomerAsksForFillItsOrderAndTheLastServedCompletesTheGoal()
        {
            // A customer asking for three reds, the number the one slide clears.
            var level = StartLevel(s_rows, 20, "Prefabs/Chips/RedSimpleChip;3;3");
            var gameplay = (CustomersGameplay)level.Gameplay;
            var customer = gameplay.CustomersList.Single();
            Assert.False(gameplay.IsCompleted);

            Slide((SquareField)level.Field, 3, 2, 2, 2);
            Step(60, 0.05f);

            // The count stays at its target of 3 and the customer is served, which completes the
            // level goal.
            Assert.Equal(3, customer.TargetCount);
            Assert.False(customer.IsHungry);
            Assert.True(gameplay.IsCompleted);
            Assert.Contains("OnLevelGoalComplete()", m_log);
        }

        [Fact]
        public void CrossBoosterSpendsAUseAndBlastsTheClickedChipsRowAndColumn()
        {
            var level = StartLevel(s_rows, 20, NOBODY);
            var field = (SquareField)level.Field;
            // The row and column through (2,2) include these four ends; (0,0) lies on neither.
            var cross = new[] { field.GetChip(0, 2), field.GetChip(4, 2), field.GetChip(2, 0), field.GetChip(2, 4) };
            var corner = field.GetChip(0, 0);
            // The default booster spec "firstBooster;1" gives one use.
            Assert.Equal(1, m_scene.Profile.GetRemainingBoosterUses("firstBooster"));

            // A booster is used by selecting its button, then clicking a cell.
            Object.FindObjectOfType<Boosters.BoosterButton>().OnBoosterButtonClick();
            Click(field, 2, 2);
            Step(60, 0.05f);

            Assert.Equal(0, m_scene.Profile.GetRemainingBoosterUses("firstBooster"));
            Assert.All(cross, chip => Assert.True(chip == null));
            Assert.True(corner != null);
            // The selection is cleared once the booster has been spent.
            Assert.Null(Boosters.BoosterButton.Current);
            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: Buster1Used"));
        }

        [Fact]
        public void BoosterWithNoUsesSelectsNothingAndOffersTheShopInAnEditionWithCoins()
        {
            // Zero uses, so selecting the booster should do nothing.
            var level = StartLevel(s_rows, 20, NOBODY, "firstBooster;0");
            var field = (SquareField)level.Field;
            var clicked = field.GetChip(2, 2);

            Object.FindObjectOfType<Boosters.BoosterButton>().OnBoosterButtonClick();
            Click(field, 2, 2);
            Step(30, 0.05f);

            Assert.Null(Boosters.BoosterButton.Current);
            Assert.True(clicked != null);
            // With no uses left the booster shows its add button.
            Assert.Contains(Object.FindObjectOfType<Boosters.BoosterButton>().GetComponentsInChildren<Transform>(), _child => _child.name == "Add");
            var shop = Object.FindObjectOfType<BoostersShopPanel>();
            // The shop panel opens exactly when the edition uses lives and coins.
            Assert.Equal(Editions.Edition.Data.IsUseLivesAndCoins, shop != null);
            if (shop != null)
            {
                Assert.Equal("firstBooster", shop.BoosterId);
                Assert.Equal(25, shop.CoinsPrice);
            }
        }

        /// <summary>
        /// A win saves the level's result; the win panel's next button goes back to the map, where
        /// the car drives on from the last completed level and opens the next one. Level 2 is won
        /// that way too.
        /// </summary>
        [Fact]
        public void WinSavesTheStarsOfStarsSettingsTheHighScoreAndUnlocksTheNextLevel()
        {
            // Eight moves with the edition's extra ones: seven are left, two stars' worth.
            var level = StartLevel(s_rows, 8 - Editions.Edition.Data.AdditionalMoves, "Prefabs/Chips/RedSimpleChip;3;3");

            Slide((SquareField)level.Field, 3, 2, 2, 2);
            // Waits up to 120 s of game time for the win.
            StepUntil(() => m_log.Contains("OnLevelWin()"), 120f);
            Step(10, 0.05f);
            Assert.NotNull(Object.FindObjectOfType<WinPanel>());
            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: LevelCompleted"));
            int score = level.ScoreCounter.CurrentValue;
            // The final score is more than the 30 the match alone gives.
            Assert.True(score > 30);
            var saved = SavedProfile();
            Assert.Equal(2, saved.GetStarsCount(PlayScene.LEVEL1));
            Assert.Equal(score, saved.GetHighScore(PlayScene.LEVEL1));
            // Winning level 1 unlocks level 2 in the saved profile.
            Assert.True(saved.IsLevelUnlocked(PlayScene.LEVEL2));

            NextToTheMap();
            StepUntil(() => Object.FindObjectOfType<LevelPanel>() != null, 10f);
            Object.FindObjectOfType<LevelPanel>().OnPlayButtonClick();
            // The LevelPanel's play button has already started the transition, so only the goal
            // panel has to be waited out.
            Slide((SquareField)LevelAfterItsGoal().Field, 3, 2, 2, 2);
            StepUntil(() => Object.FindObjectOfType<WinPanel>() != null, 120f);
            NextToTheMap();
            var car = Object.FindObjectOfType<CarDriver>().transform;

            Assert.Equal(PlayScene.LEVEL2, m_scene.Profile.LastCompletedLevelAssetId);
            // The car starts at level 2's map position, x = 2, and has moved to x = 3 by the time
            // level 3's panel opens.
            Assert.Equal(new Vector3(2f, 0f, 0f), car.localPosition);
            StepUntil(() => Object.FindObjectOfType<LevelPanel>() != null, 10f);
            Assert.Equal(new Vector3(3f, 0f, 0f), car.localPosition);
            Assert.Equal(PlayScene.LevelId(3), Object.FindObjectOfType<LevelPanel>().LevelAssetId);
        }

        [Fact]
        public void LoseThenContinueBuysTimeForCoinsAndPlayGoesOn()
        {
            var level = LoseOnTime();
            var gameplay = level.Gameplay;
            // Continue can be pressed only while the coins cover its price.
            Button continueButton = Object.FindObjectOfType<LosePanel>().GetComponentsInChildren<Button>().Single(_button => _button.name == "m_continueButton");
            // One coin short of the price keeps continue disabled.
            m_scene.Profile.Coins = m_scene.ContinuePrice.Value - 1;
            Assert.False(continueButton.interactable);
            m_scene.Profile.Coins = 100;
            Assert.True(continueButton.interactable);

            PressButton(Object.FindObjectOfType<LosePanel>(), "m_continueButton");
            Step(60, 0.05f);

            // Continue takes exactly its price from the 100 coins.
            Assert.Equal(100 - m_scene.ContinuePrice.Value, m_scene.Profile.Coins);
            // The 1-second limit plus the edition's extra time is raised by the continue's
            // seconds.
            Assert.Equal(1f + Editions.Edition.Data.AdditionalTime + m_scene.ContinueSeconds.Value, gameplay.TimeCounter.MaxValue);
            Assert.True(gameplay.WasAddTurn);
            Assert.Null(Object.FindObjectOfType<LosePanel>());
            // After continue nothing is left paused: not the level, the gameplay nor the field.
            Assert.Equal(0, level.PauseCounter);
            Assert.False(gameplay.UpdateOperation.Pause || level.Field.UpdateOperation.Pause);
            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: LevelContinued"));
        }

        [Fact]
        public void LoseThenRestartCostsALifeAndStartsTheLevelAgain()
        {
            var level = LoseOnTime();

            PressButton(Object.FindObjectOfType<LosePanel>(), "m_restartButton");
            Step(200, 0.05f);

            var again = Object.FindObjectOfType<Level>();
            // The lost level object has been destroyed, and a new one with no moves counted has
            // replaced it.
            Assert.True(level == null);
            Assert.NotNull(again);
            Assert.Equal(0, again.Gameplay.MovesCounter.CurrentValue);
            // Checked on disk: the restart paid for with a life was saved.
            Assert.Equal(LivesAfterALoss(), SavedProfile().Lives);
            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: LevelFailed"));
            // The level's free booster use is given on the first start only.
            Assert.Equal(1, m_scene.Profile.GetRemainingBoosterUses("firstBooster"));
        }

        [Fact]
        public void LoseThenLeaveCostsALifeAndGoesToTheMap()
        {
            LoseOnTime();

            PressButton(Object.FindObjectOfType<LosePanel>(), "m_closeButton");
            Step(200, 0.05f);

            // Leaving destroys the level and brings back the map.
            Assert.Null(Object.FindObjectOfType<Level>());
            Assert.NotNull(Object.FindObjectOfType<MapPanel>());
            Assert.Equal(LivesAfterALoss(), SavedProfile().Lives);
        }

        [Fact]
        public void LevelWithATutorialRunsItsStepsThenMarksDialogsShown()
        {
            m_scene = new PlayScene(s_rows, 20, NOBODY);
            // Gives level 1 a tutorial id, which is looked up in the list placed on the shelf
            // below.
            Prefabs.Set(m_scene.Level1, "m_tutorialId", "Tutorial1");
            m_scene.Shelf.Add("Tutorial/TutorialList", Tutorial("Tutorial1"));
            // As LevelPanel's play button does.
            m_scene.Game.ShowDialogs = true;
            var level = EnterLevel();
            var field = (SquareField)level.Field;
            var panel = Object.FindObjectOfType<TutorialPanel>();
            Assert.NotNull(level.GetComponent<Tutorials.TutorialSystem>());
            // The dialog shows its localization key as its text.
            Assert.Equal("tutorial_hello", panel.GetComponentInChildren<Text>().text);
            // While the dialog is up, even the swap's cell (3,2) is locked and hints are off.
            Assert.True(field.GetCell(3, 2).Locked);
            Assert.False(level.Hints);

            // A click anywhere dismisses the dialog and moves to the focus turn, which unlocks
            // only the focused cells.
            Click(field, 0, 0);
            Step(10, 0.05f);
            Assert.False(field.GetCell(3, 2).Locked || field.GetCell(2, 2).Locked);
            Assert.True(field.GetCell(0, 0).Locked);
            Slide(field, 3, 2, 2, 2);
            Step(100, 0.05f);

            // The focused swap counts as a move and finishes the tutorial, which removes its
            // system and panel, clears the locks and turns hints back on.
            Assert.Equal(1, level.Gameplay.MovesCounter.CurrentValue);
            Assert.Null(level.GetComponent<Tutorials.TutorialSystem>());
            Assert.Null(Object.FindObjectOfType<TutorialPanel>());
            Assert.False(m_scene.Game.ShowDialogs);
            Assert.False(field.GetCell(0, 0).Locked);
            Assert.True(level.Hints);
        }

        #endregion

        #region Rules

        [Fact]
        public void IdleFieldHintsAMoveThatMatchesAndTheMoveClearsIt()
        {
            var level = StartLevel(s_rows, 20, NOBODY);
            var field = (SquareField)level.Field;
            // 50 frames are 2.5 s of idle time with no hint yet; 60 more bring it to 5.5 s, by
            // which a hint must exist.
            Step(50, 0.05f);
            Assert.Null(field.Hint.Solution);

            Step(60, 0.05f);

            var hint = field.Hint.Solution;
            Assert.NotNull(hint);
            // A hint names two neighbouring chips whose swap makes a match.
            Assert.True(field.IsNear(hint.FirstChip.Slot, hint.SecondChip.Slot));
            Assert.True(field.HasChipsSwap(hint.FirstChip, hint.SecondChip));
            var first = hint.FirstChip.Cell;
            var second = hint.SecondChip.Cell;
            Slide(field, first.Column, first.Row, second.Column, second.Row);
            Step(40, 0.05f);
            // Making a move clears the shown hint.
            Assert.Null(field.Hint.Solution);
            Assert.Equal(1, level.Gameplay.MovesCounter.CurrentValue);
        }

        [Fact]
        public void FieldWithNoMoveIsShuffledWhenFilled()
        {
            // A board on which no swap lines up three.
            string[] rows = { "RGBPR", "BPRGB", "RGBPR", "BPRGB", "RGBPR" };
            var level = StartLevel(rows, 20, NOBODY);
            var field = (SquareField)level.Field;

            int kept = 0;
            var colors = new System.Collections.Generic.List<string>();
            for (int column = 0; column < 5; column++)
            {
                for (int row = 0; row < 5; row++)
                {
                    var chip = field.GetChip(column, row);
                    // rows[4 - row] because row 0 is the bottom row while rows[0] is the top; the
                    // colour name's first letter is compared with the board letter.
                    kept += chip.Color.ToString()[0] == rows[4 - row][column] ? 1 : 0;
                    colors.Add(chip.Color.ToString().Substring(0, 1));
                }
            }
            // At least one cell now holds a different colour, so the board was rearranged.
            Assert.True(kept < 25);
            // The same multiset of colours remains: a shuffle only moves chips, it neither adds
            // nor removes any.
            Assert.Equal(string.Concat(rows).OrderBy(c => c), string.Concat(colors).OrderBy(c => c));
            // After the shuffle at least one move exists.
            Assert.NotEmpty(field.SolutionList);
        }

        [Fact]
        public void FieldLeftWithNoMoveIsShuffledAfterItsNoMovesEffect()
        {
            // The top row's swap is the only move; with no refill it leaves none.
            string[] rows = { "RRGRB", "GBOPY", "OPYGB", "BYGOP", "GOPBY" };
            // Refill off, so cleared cells stay empty.
            var level = StartLevel(rows, 20, NOBODY, "firstBooster;1", 0f, false);
            var field = (SquareField)level.Field;
            // Sliding (3,4) to (2,4) lines up three reds in the top row.
            Slide(field, 3, 4, 2, 4);
            // Waits for the no-moves text effect to appear.
            StepUntil(() => Object.FindObjectOfType<Effects.TextAnimatorEffect>() != null, 20f);
            var cells = new System.Collections.Generic.Dictionary<Chip, Cell>();
            for (int column = 0; column < 5; column++)
            {
                for (int row = 0; row < 5; row++)
                {
                    var chip = field.GetChip(column, row);
                    if (chip != null)
                    {
                        cells[chip] = chip.Cell;
                    }
                }
            }
            // 25 chips minus the three cleared leaves 22, none refilled.
            Assert.Equal(22, cells.Count);
            Assert.Empty(field.SolutionList);

            // The effect's animator ends its state, which calls the state's behaviour.
            var effect = Object.FindObjectOfType<Effects.TextAnimatorEffect>();
            ScriptableObject.CreateInstance<Effects.AnimatorEffectStateMachineBehaviour>().OnStateExit(effect.Animator, default(AnimatorStateInfo), 0);
            // The shuffle waits on the effect's end; once it has run, the field offers moves
            // again.
            StepUntil(() => field.SolutionList.Count > 0, 30f);

            Assert.Contains(m_log, line => line.StartsWith("Analytics.CustomEvent: Shuffle"));
            // At least one chip ended up in a different cell than before the shuffle.
            Assert.Contains(cells, pair => pair.Key.Cell != pair.Value);
        }

        /// <summary>
        /// The top row's last slot is a teleport aimed at the top row's first: the reds' match, with
        /// no refill, leaves that one empty, and the teleport's chip goes there once; with nothing
        /// above it, the teleport is left empty.
        /// </summary>
        [Fact]
        public void TeleportSlotHandsItsChipToTheEmptyTargetSlotOnce()
        {
            m_scene = new PlayScene(s_rows, 20, NOBODY, "firstBooster;1", 0f, false);
            // Finds cell (4,4) in the level asset, inactive children included, and the Metadata
            // that chooses what is created in that slot.
            var placeholder = m_scene.Level1.LevelAsset.GetComponentsInChildren<Cell>(true).Single(_cell => _cell.Column == 4 && _cell.Row == 4).gameObject.GetComponentInChildren<Metadata>(true);
            // The slot becomes a teleport aimed at (0,4), the top row's first cell.
            placeholder.Id = "Prefabs/Slots/TeleportSlot";
            Slots.TeleportSlotUtility.SetTargetColumn(placeholder.Bundle, 0);
            Slots.TeleportSlotUtility.SetTargetRow(placeholder.Bundle, 4);
            var field = (SquareField)EnterLevel().Field;
            var teleport = field.GetSlot(4, 4);
            // Taken before the move, to follow that chip after it is sent.
            var chip = teleport.Chip;

            // Clearing row 2, columns 0 to 2, with no refill drops those columns by one and
            // empties the top cell of each; (0,4) is the teleport's target.
            Slide(field, 3, 2, 2, 2);
            Step(100, 0.05f);

            var target = field.GetSlot(0, 4);
            Assert.IsType<Slots.TeleportSlot>(teleport);
            Assert.Same(chip, target.Chip);
            Assert.Same(chip, field.GetChip(0, 4));
            Assert.Same(target, chip.Slot);
            Assert.Null(teleport.Chip);
            // The teleport cell stays empty, since nothing above it can fall in.
            Assert.Null(field.GetChip(4, 4));
            // Sent once, the chip is not sent again and the field settles.
            Assert.True(field.IsFieldStable);
            Assert.DoesNotContain(m_log, line => line.Contains("Exception"));
        }

        #endregion

        #region Helpers

        /// <summary>A tutorial of a dialog, then a focus on the red chips' swap (cells counted from 1).</summary>
        private static Tutorials.TutorialList Tutorial(string _name)
        {
            // Prefabs.Set returns the object it filled, so calls can be chained as in the turns
            // list.
            var dialog = Prefabs.Set(new Tutorials.TutorialDialog(), "_localizationKey", "tutorial_hello");
            Prefabs.Set(dialog, "_dialogFocus", new Tutorials.DialogFocus[0]);
            var focus = Prefabs.Set(new Tutorials.TutorialFocus(), "_typeFocus", Tutorials.EFocusType.Chips);
            // Counted from 1, (3,3) and (4,3) are cells (2,2) and (3,2), the red swap's pair.
            Prefabs.Set(focus, "_fieldFocuses", new[] { new Vector2(3f, 3f), new Vector2(4f, 3f) });
            Prefabs.Set(focus, "_orderFocuses", new[] { new Vector2(3f, 3f), new Vector2(4f, 3f) });
            var turns = new System.Collections.Generic.List<Tutorials.TutorialTurn>
            {
                Prefabs.Set(Prefabs.Set(new Tutorials.TutorialTurn(), "_type", Tutorials.ETurnType.Dialog), "_tutorialDialog", dialog),
                Prefabs.Set(Prefabs.Set(new Tutorials.TutorialTurn(), "_type", Tutorials.ETurnType.Focus), "_tutorialFocus", focus),
            };
            var tutorial = Prefabs.Set(ScriptableObject.CreateInstance<Tutorials.LevelTutorial>(), "_nameTutorial", _name);
            Prefabs.Set(tutorial, "_tutorialTurns", turns);
            var list = ScriptableObject.CreateInstance<Tutorials.TutorialList>();
            // The list holds the one tutorial, found by the name the level refers to.
            Prefabs.Set(list, "_levelTutorial", new System.Collections.Generic.List<Tutorials.LevelTutorial> { tutorial });
            return list;
        }

        /// <summary>
        /// Level 1 with a one-second time limit (plus the edition's extra time): the time runs only
        /// once the level has started, with its first destroyed chip; then it loses.
        /// </summary>
        private Level LoseOnTime()
        {
            // No move limit but a 1-second time limit.
            var level = StartLevel(s_rows, 0, NOBODY, "firstBooster;1", 1f);
            Step(100, 0.05f);
            // 5 s of frames pass with the time still at zero, before any chip has been destroyed.
            Assert.Equal(0f, level.Gameplay.TimeCounter.CurrentValue);

            Slide((SquareField)level.Field, 3, 2, 2, 2);
            // The match starts the clock; the lose panel must appear within 30 s.
            StepUntil(() => Object.FindObjectOfType<LosePanel>() != null, 30f);
            Step(40, 0.05f);
            // The time counter is full, and the log shows the time limit reached and the loss.
            Assert.True(level.Gameplay.TimeCounter.IsFull);
            Assert.Contains("OnLevelTimeLimitReached()", m_log);
            Assert.Contains("OnLevelLose()", m_log);
            return level;
        }

        /// <summary>A loss costs a life in an edition with lives.</summary>
        private static int LivesAfterALoss()
        {
            // 4 lives where the edition uses lives and coins, otherwise 5.
            return Editions.Edition.Data.IsUseLivesAndCoins ? 4 : 5;
        }

        private static void PressButton(Component _panel, string _name)
        {
            // Single fails the test when no button, or more than one, has that name.
            _panel.GetComponentsInChildren<Button>().Single(button => button.name == _name).onClick.Invoke();
        }

        /// <summary>
        /// The win panel's next button, once the score has counted up, and the way back to the map,
        /// until the map has placed its car.
        /// </summary>
        private static void NextToTheMap()
        {
            var winPanel = Object.FindObjectOfType<WinPanel>();
            // The button's enabled flag is what shows the score has finished counting.
            StepUntil(() => winPanel.GetComponentInChildren<Button>().enabled, 10f);
            PressButton(winPanel, "Next");
            // The map is back once its car exists.
            StepUntil(() => Object.FindObjectOfType<CarDriver>() != null, 10f);
        }

        /// <summary>Goes from the map into level 1 and waits until its goal panel has gone.</summary>
        private Level StartLevel(string[] _rows, int _moves, string _customer, string _booster = "firstBooster;1", float _seconds = 0f, bool _refill = true)
        {
            // Replaces any scene this test held before.
            m_scene = new PlayScene(_rows, _moves, _customer, _booster, _seconds, _refill);
            return EnterLevel();
        }

        private Level EnterLevel()
        {
            // Two frames let the new scene start up before the transition is asked for.
            Step(2);
            m_scene.Game.DoTransitionFromMapToGame(PlayScene.LEVEL1);
            return LevelAfterItsGoal();
        }

        /// <summary>Waits until the level's goal panel has come and gone.</summary>
        private static Level LevelAfterItsGoal()
        {
            // Waits first for the goal panel to show, then for it to close, so the field is
            // playable; 20 more frames let it settle.
            StepUntil(() => Object.FindObjectOfType<GoalPanel>() != null, 10f);
            StepUntil(() => Object.FindObjectOfType<GoalPanel>() == null, 10f);
            Step(20, 0.05f);
            return Object.FindObjectOfType<Level>();
        }

        /// <summary>Steps frames until the condition holds; fails after the given game time.</summary>
        private static void StepUntil(System.Func<bool> _condition, float _seconds)
        {
            // The condition is checked before each frame; each frame adds 0.05 s, and the test
            // fails once that total reaches the limit.
            for (float time = 0f; !_condition(); time += 0.05f)
            {
                Assert.True(time < _seconds, "timed out");
                Step(1, 0.05f);
            }
        }

        /// <summary>Clicks a cell with the mouse.</summary>
        private static void Click(SquareField _field, int _column, int _row)
        {
            Input.mousePosition = PlayScene.CellOnScreen(_field, _column, _row);
            // One frame with the button down and one after release, so the press and the release
            // are each seen in a frame of their own.
            Input.SetMouseButton(0, true);
            Step();
            Input.SetMouseButton(0, false);
            Step();
        }

        /// <summary>Drags the mouse from one cell to another, as a player does.</summary>
        private static void Slide(SquareField _field, int _column0, int _row0, int _column1, int _row1)
        {
            Input.mousePosition = PlayScene.CellOnScreen(_field, _column0, _row0);
            Input.SetMouseButton(0, true);
            Step();
            // The mouse moves to the second cell while the button is still held, a frame after the
            // press, as in a drag.
            Input.mousePosition = PlayScene.CellOnScreen(_field, _column1, _row1);
            Step();
            Input.SetMouseButton(0, false);
            Step();
        }

        /// <summary>The profile as saved on disk, read by a provider of its own.</summary>
        private IProfileServiceProvider SavedProfile()
        {
            // A new provider, separate from the scene's, so that Load reads only what has been
            // saved.
            var provider = new GameObject("SavedProfile").AddComponent<DefaultProfileServiceProvider>();
            provider.Load();
            return provider;
        }

        #endregion
    }
}
