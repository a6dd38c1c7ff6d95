/*
 * Fills one map page of level buttons with consecutive level numbers from the pack info list,
 * hiding buttons that have no level.
 */
using Game.Levels;
using Game.Services;
using UnityEngine;

namespace Game.Panels
{
    public class MapPageController : AComponent
    {
        #region Fields

        [SerializeField] private LevelButton[] m_levelButtons;

        private int m_pageIndex;

        #endregion

        #region Properties

        public int PageIndex
        {
            get { return m_pageIndex; }
            set { SetPageIndex(value); }
        }

        public int LevelButtonCount { get { return LevelButtons.Length; } }

        private PackInfoList PackInfo
        {
            get { return GameServiceProvider.PackInfoList; }
        }

        private LevelButton[] LevelButtons
        {
            get { return m_levelButtons; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Negative indexes become 0, and every assignment refreshes the buttons, even when the
        /// index is unchanged.
        /// </summary>
        private void SetPageIndex(int _pageIndex)
        {
            m_pageIndex = Mathf.Clamp(_pageIndex, 0, int.MaxValue);
            UpdatePage();
        }

        /// <summary>
        /// Levels are numbered from 1: button i on page p shows level p × buttonCount + i + 1, so
        /// with 12 buttons page 2 covers levels 25 to 36. Null slots are skipped; buttons whose
        /// level info or asset is missing are deactivated, and the rest are activated and given
        /// their number and info.
        /// </summary>
        private void UpdatePage()
        {
            var length = LevelButtons.Length;
            var beginNumber = PageIndex * length;

            for (var i = 0; i < length; i++)
            {
                var levelButton = LevelButtons[i];
                if (levelButton == null)
                {
                    continue;
                }

                var number = beginNumber + i + 1;
                var levelInfo = PackInfo.GetLevelInfo(number);
                if ((levelInfo == null) || (levelInfo.LevelAsset == null))
                {
                    levelButton.gameObject.SetActive(false);
                    continue;
                }

                levelButton.gameObject.SetActive(true);
                levelButton.ChangeLevelData(number, levelInfo);
            }
        }

        #endregion
    }
}
