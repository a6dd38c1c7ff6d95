/*
 * Shows a loading progress bar and, each time it is enabled, one localized tip with an optional
 * image. Tips are drawn at random while a static list of shown indexes, shared by every instance,
 * keeps them from repeating until all have been used, after which the list starts over.
 */
using System;
using System.Collections.Generic;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game.Panels
{
    public sealed class LoadingPanel : Panel
    {
        #region Fields

        [SerializeField] private Slider m_progressBar;
        [SerializeField] private float m_progressBarMinValue = 0.07f;
        [SerializeField] private Image m_tipImage;
        [SerializeField] private Text m_tipText;
        [SerializeField] private Tip[] m_tips = new Tip[0];

        #endregion

        #region Properties

        public float ProgressBarMinValue
        {
            get { return m_progressBarMinValue; }
        }

        /// <summary>
        /// Write-only; values outside 0..1 are clamped, so 1.3 shows a full bar, and nothing
        /// happens when no slider is assigned.
        /// </summary>
        public float Progress
        {
            set
            {
                if (m_progressBar != null)
                {
                    m_progressBar.value = Mathf.Clamp01(value);
                }
            }
        }

        /// <summary>
        /// A null sprite hides the image object; TipText likewise hides its label for null or empty
        /// text.
        /// </summary>
        private Sprite TipImage
        {
            set
            {
                if (m_tipImage != null)
                {
                    m_tipImage.gameObject.SetActive(value != null);
                    m_tipImage.sprite = value;
                }
            }
        }

        private string TipText
        {
            set
            {
                if (m_tipText != null)
                {
                    m_tipText.gameObject.SetActive(!string.IsNullOrEmpty(value));
                    m_tipText.text = value;
                }
            }
        }

        private Tip[] Tips
        {
            get { return m_tips; }
        }

        private static List<Int32> UsedTips {get { return m_usedTips; }}

        #endregion

        #region ScreenController functions

        protected override void OnEnable()
        {
            base.OnEnable();

            InitTip();
        }

        #endregion
        #region Methods

        private void InitTip()
        {
            var tip = GetUnusedTip();
            var localizationService = LocalizationServiceProvider;
            TipText = localizationService.GetString(tip.LocalizationKey);
            TipImage = tip.Image;
        }

        /// <summary>
        /// An out-of-range index, as with an empty tip array, yields a default Tip whose key and
        /// image are null.
        /// </summary>
        private Tip GetUnusedTip()
        {
            var tips = Tips;
            var index = GetRandomTipIndex();
            if (0 <= index && index < tips.Length)
            {
                return tips[index];
            }
            return new Tip();
        }

        /// <summary>
        /// Clears the used list once it holds as many entries as there are tips, then makes up to
        /// one random draw per tip looking for an unused index. If every draw hits a used one, a
        /// random index is returned and recorded anyway, possibly twice. With 3 tips and {0, 2}
        /// used, each draw finds 1 with a one-in-three chance; the next call sees 3 entries and
        /// starts over.
        /// </summary>
        private int GetRandomTipIndex()
        {
            var tips = Tips;
            var length = tips.Length;

            var usedTips = UsedTips;
            var countUsed = usedTips.Count;
            if (countUsed >= length)
            {
                usedTips.Clear();
            }
            
            for (int i = 0; i < length; i++)
            {
                var index = Random.Range(0, length);
                if (!usedTips.Contains(index))
                {
                    usedTips.Add(index);
                    return index;
                }
            }
            var lastIndex = Random.Range(0, length);
            usedTips.Add(lastIndex);
            return lastIndex;
        }
        
        protected override void CorrectCanvasScaler()
        {
            
        }

        #endregion

        #region Nested Types

        [Serializable]
        private struct Tip
        {
            [SerializeField] private string m_localizationKey;
            [SerializeField] private Sprite m_image;

            #region Properties

            public string LocalizationKey { get { return m_localizationKey; } }
            
            public Sprite Image { get { return m_image; } }

            #endregion
        }

        #endregion
        /// <summary>
        /// Static, so the shown-tip history outlives any single panel instance.
        /// </summary>
        private static List<Int32> m_usedTips = new List<int>();
    }
}
