/*
 * Debug panel whose buttons change profile, score, move and level state directly. While enabled,
 * it pauses through the event service. On Start, it looks for a Gameplay object to tell a gameplay
 * scene from the map, and deactivates the buttons meant for the other context. The points and
 * moves cheats also return early when no Gameplay exists, so on the map they do nothing.
 */
using UnityEngine;
using Game.Gameplays;
using Game.Types;
using Framework.Types;
using Game.Levels;

namespace Game.Panels
{
    public sealed class CheatsPanel : Panel, IEscapeKeyReaction
    {
        [SerializeField]
        [ReadOnly]
        private Gameplay m_gameplay = null;

        [SerializeField]
        private GameObject[] m_gameplayOnlyButtonsArray = null;

        [SerializeField]
        private GameObject[] m_mapOnlyButtonsArray = null;

        [SerializeField]
        [ReadOnly]
        private Level m_level = null;

        /// <summary>
        /// Searches the scene with FindObjectOfType on each access until an object is found, then
        /// caches it. Level works the same way.
        /// </summary>
        private Gameplay Gameplay { get { if (m_gameplay == null) { m_gameplay = FindObjectOfType<Gameplay>(); } return m_gameplay; } }

        /// <summary>
        /// A null array is replaced with an empty one, so the hide loops can read Length without a
        /// null check; the map-only array works the same way.
        /// </summary>
        private GameObject[] GameplayOnlyButtonsArray { get { if (m_gameplayOnlyButtonsArray == null) { m_gameplayOnlyButtonsArray = new GameObject[0]; } return m_gameplayOnlyButtonsArray; } }

        private GameObject[] MapOnlyButtonsArray { get { if (m_mapOnlyButtonsArray == null) { m_mapOnlyButtonsArray = new GameObject[0]; } return m_mapOnlyButtonsArray; } }

        private Level Level { get { if (m_level == null) { m_level = FindObjectOfType<Level>(); } return m_level; } }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventServiceProvider.OnPause(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventServiceProvider.OnPause(true);
        }

        private void Start()
        {
            // No Gameplay means the map, so the gameplay-only buttons are deactivated; otherwise
            // the map-only buttons are.
            if (Gameplay == null) { HideGameplayOnlyButtons(); }
            else { HideMapOnlyButtons(); }
        }

        void IEscapeKeyReaction.React()
        {
            Hide();
        }

        public void OnCloseButtonClick()
        {
            Hide();
        }

        public void OnGet1000CoinsCheatButtonClick()
        {
            ProfileServiceProvider.Coins += 1000;
        }

        /// <summary>
        /// Only the presence of Gameplay is checked; the score counter comes from the Level found
        /// in the scene. The new total is broadcast after the increase.
        /// </summary>
        public void OnGet100000PointsCheatButtonClick()
        {
            if (Gameplay == null) { return; }

            var scoreCounter = Level.ScoreCounter;
            scoreCounter.CurrentValue += 100000;
            EventServiceProvider.OnPointsChange(scoreCounter.CurrentValue);
        }

        public void OnGet50BoostersCheatButtonClick()
        {
            var profileServiceProvider = ProfileServiceProvider;
            // Each of the three boosters gets 50 more uses, recorded as RECEIVE; for example, 2
            // uses become 52.
            foreach (var boosterId in new[] { BoosterConstants.FIRST_BOOSTER_ID, BoosterConstants.SECOND_BOOSTER_ID, BoosterConstants.THIRD_BOOSTER_ID })
            {
                int remainingUses = profileServiceProvider.GetRemainingBoosterUses(boosterId) + 50;
                profileServiceProvider.SetRemainingBoosterUses(boosterId, remainingUses, EBoosterRemainingUsesChangeType.RECEIVE);
            }
        }

        public void OnGet50MovesCheatButtonClick()
        {
            if (Gameplay == null) { return; }

            var movesCounter = Gameplay.MovesCounter;
            // Only MaxValue grows by 50, for example from 20 to 70. No event is broadcast for the
            // change.
            movesCounter.MaxValue += 50;
          
        }

        public void OnUnlockAllLevelsCheatButtonClick()
        {
            var packInfoList = GameServiceProvider.PackInfoList;
            LevelInfo levelInfo;
            // Walks level numbers from 1 upward and stops at the first number for which
            // GetLevelInfo returns null, so any levels after a gap stay locked.
            for (int i = 1; (levelInfo = packInfoList.GetLevelInfo(i)) != null; i++)
            {
                ProfileServiceProvider.UnlockLevel(levelInfo.LevelId);
            }
        }

        public void OnWinInstantlyCheatButtonClick()
        {
            // Broadcasts the level result, then hides the panel. The lose button follows the same
            // order.
            EventServiceProvider.OnLevelWin();
            Hide();
        }

        public void OnLooseInstantlyCheatButtonClick()
        {
            EventServiceProvider.OnLevelLose();
            Hide();
        }

        private void HideGameplayOnlyButtons()
        {
            for (int i = 0; i < GameplayOnlyButtonsArray.Length; i++)
            {
                // The property access in the loop condition has already replaced a null array, so
                // the backing field is not null here. Null entries are skipped.
                var button = m_gameplayOnlyButtonsArray[i];
                if (button == null) { continue; }

                button.SetActive(false);
            }
        }

        private void HideMapOnlyButtons()
        {
            for (int i = 0; i < MapOnlyButtonsArray.Length; i++)
            {
                var button = m_mapOnlyButtonsArray[i];
                if (button == null) { continue; }

                button.SetActive(false);
            }
        }

        private void Hide()
        {
            UIServiceProvider.DoHidePanel<CheatsPanel>(EHideAnimation.SlideToMiddleRight);
        }
    }
}
