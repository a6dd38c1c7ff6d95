using System;
using UnityEngine;

namespace Game.Levels
{
    /// <summary>
    /// Представляет класс, хранящий список информации об уровнях.
    /// </summary>
    [Serializable]
    public class LevelInfoList
    {
        public LevelInfoList()
        {
        }

        /// <summary>
        /// Возвращает массив информации об уровнях.
        /// </summary>
        public LevelInfo[] ItemsArray
        {
            // Never returns null, so an empty or unassigned list simply behaves as holding no
            // levels.
            get
            {
                if(m_itemsArray == null)
                {
                    m_itemsArray = new LevelInfo[0];
                }

                return m_itemsArray;
            }
        }

        /// <summary>
        /// Возвращает количество уровней.
        /// </summary>
        /// <returns>Количество уровней.</returns>
        public int GetLevelCount()
        {
            return this.ItemsArray.Length;
        }

        /// <summary>
        /// Возвращает относительный номер уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Относительный номер уровня.</returns>
        public int GetRelativeLevelNumber(string _levelAssetId)
        {
            // Numbers are 1-based positions in the array, not NextLevelId order: the third entry
            // returns 3. Returns -1 when the id is absent.
            for(int i = 0; i < this.ItemsArray.Length; i++)
            {
                LevelInfo levelInfo = this.ItemsArray[i];

                if(levelInfo.LevelId == _levelAssetId)
                {
                    return i + 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Проверяет, надо ли всегда показывать попытки в меню.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Возвращает true, если уровень найден и всегда разблокирован, иначе false.</returns> 
        public bool IsLevelAlwaysUnlocked(string _levelAssetId)
        {
            LevelInfo levelInfo = this.GetLevelInfo(_levelAssetId);

            if(levelInfo == null)
            {
                return false;
            }

            return levelInfo.IsAlwaysUnlocked;
        }

        /// <summary>
        /// Проверяет, является ли указанный уровень последним.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Возвращает true, если указанный уровень последний, инчае false.</returns>
        public bool IsLast(string _levelAssetId)
        {
            // An unknown id also counts as last, because Next returns null for it.
            string nextLevelAssetId = this.Next(_levelAssetId);

            return string.IsNullOrEmpty(nextLevelAssetId);
        }

        /// <summary>
        /// Возвращает ассет уровня по идентификатору ассета уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Ассет уровня.</returns>
        public GameObject Asset(string _levelAssetId)
        {
            LevelInfo levelInfo = this.GetLevelInfo(_levelAssetId);

            if(levelInfo == null)
            {
                return null;
            }

            return levelInfo.LevelAsset;
        }

        /// <summary>
        /// Возвращает идентификатор ассета следующего уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Следующий уровень.</returns>
        public string Next(string _levelAssetId)
        {
            LevelInfo levelInfo = this.GetLevelInfo(_levelAssetId);

            if(levelInfo == null)
            {
                return null;
            }

            return levelInfo.NextLevelId;
        }

        /// <summary>
        /// Возвращает идентификатор обучения для указанного уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Идентификатор обучения.</returns>
        public string GetTutorialId(string _levelAssetId)
        {
            LevelInfo levelInfo = this.GetLevelInfo(_levelAssetId);

            if(levelInfo == null)
            {
                return null;
            }

            return levelInfo.TutorialId;
        }

        /// <summary>
        /// Проверяет, пренадлежит ли указанный уровень списку.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Возвращает true, если указанный уровень пренадлежит списку, инчае false.</returns>
        public bool Contains(string _levelAssetId)
        {
            LevelInfo levelInfo = this.GetLevelInfo(_levelAssetId);

            return levelInfo != null;
        }

        /// <summary>
        /// Возвращает информацию об уровне по идентификатору ассета уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Информация об уровне, в противном случае null.</returns>
        public LevelInfo GetLevelInfo(string _levelAssetId)
        {
            // Linear search returning the first match, so a duplicated LevelId hides every later
            // entry with that id.
            for(int i = 0; i < this.ItemsArray.Length; i++)
            {
                LevelInfo levelInfo = this.ItemsArray[i];

                if(levelInfo.LevelId == _levelAssetId)
                {
                    return levelInfo;
                }
            }

            return null;
        }


        [SerializeField]
        private LevelInfo[] m_itemsArray;
    }
}
