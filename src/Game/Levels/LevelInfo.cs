using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Levels
{
    /// <summary>
    /// Представляет класс, хранящий информацию об уровне.
    /// </summary>
    [Serializable]
    public sealed class LevelInfo
    {
        public LevelInfo()
        {
        }

        /// <summary>
        /// Возвращает надо ли показывать информацию о количестве попытков в меню.
        /// </summary>
        public bool IsAlwaysUnlocked
        {
            get { return m_isAlwaysUnlocked; }
        }

        /// <summary>
        /// Возвращает идентификатор уровня.
        /// </summary>
        /// <value>Идентификатор уровня.</value>
        public string LevelId
        {
            get { return m_levelId; }
        }

        /// <summary>
        /// Возвращает идентификатор следующего уровня.
        /// </summary>
        /// <value>Идентификатор следующего уровня.</value>
        public string NextLevelId
        {
            get { return m_nextLevelId; }
        }

        /// <summary>
        /// Возвращает спрайт закрытого уровня.
        /// </summary>
        public Sprite ClosedSprite
        {
            get { return m_closedSprite; }
        }

        /// <summary>
        /// Возвращает спрайт открытого уровня.
        /// </summary>
        public Sprite OpenedSprite
        {
            get { return m_openedSprite; }
        }

        /// <summary>
        /// Возвращает спрайт завершенного уровня.
        /// </summary>
        public Sprite CompletedSprite
        {
            get { return m_completedSprite; }
        }

        /// <summary>
        /// Возвращает ассет уровня.
        /// </summary>
        /// <value>Ассет уровня.</value>
        public GameObject LevelAsset
        {
            get { return m_levelAsset; }
        }

        /// <summary>
        /// Получает идентификатор обучения для текущего уровня.
        /// </summary>
        public string TutorialId
        {
            get { return m_tutorialId; }
        }

        /// <summary>
        /// Возвращает ключ описания уровня.
        /// </summary>
        public string DescriptionKey
        {
            get { return m_descriptionKey; }
        }

        /// <summary>
        /// Serialized by Unity; LevelId is the key every list lookup matches with ordinal string
        /// equality.
        /// </summary>
        [SerializeField]
        private string m_levelId;
        [SerializeField]
        private string m_nextLevelId;
        [SerializeField]
        private GameObject m_levelAsset;
        [SerializeField]
        [Tooltip("Идентификатор обучения.")]
        private string m_tutorialId;
        [SerializeField]
        private string m_descriptionKey;
        /// <summary>
        /// Надо ли показывать информацию о количестве попытков в меню.
        /// </summary>
        [SerializeField]
        private bool m_isAlwaysUnlocked;

        [Header("UI")]
        [SerializeField]
        private Sprite m_closedSprite;
        /// <summary>
        /// FormerlySerializedAs keeps sprites assigned under the old field names when existing
        /// assets load; removing it drops those references.
        /// </summary>
        [FormerlySerializedAs("m_unlockedLevelSprite")]
        [SerializeField]
        private Sprite m_openedSprite;
        /// <summary>
        /// Same rename mapping as above for the completed-level sprite.
        /// </summary>
        [FormerlySerializedAs("m_completedLevelSprite")]
        [SerializeField]
        private Sprite m_completedSprite;
    }
}
