using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Levels
{
    /// <summary>
    /// Представляет класс списка информации о пакетах.
    /// </summary>
    [CreateAssetMenu(fileName = "PackInfoList", menuName = "Game/Levels/Pack Info List")]
    public sealed class PackInfoList : ScriptableObject
    {
        public Sprite DefaultClosedSprite
        {
            get { return m_defaultClosedSprite; }
        }

        public Sprite DefaultOpenedSprite
        {
            get { return m_defaultOpenedSprite; }
        }

        public Sprite DefaultCompletedSprite
        {
            get { return m_defaultCompletedSprite; }
        }

        /// <summary>
        /// Возвращает массив информации о пакетах.
        /// </summary>
        private PackInfo[] PackInfoArray
        {
            get
            {
                if(m_packInfoArray == null)
                {
                    m_packInfoArray = new PackInfo[0];
                }

                return m_packInfoArray;
            }
        }


        /// <summary>
        /// Возвращает допустимость постоянного отображения попыток для любых уровней,
        /// только для разработки и отладки.
        /// </summary>
        private bool AllLevelsUnlocked
        {
            get { return m_allLevelsUnlocked; }
        }

        /// <summary>
        /// Возвращает номер уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Номер уровня.</returns>
        public int GetLevelNumber(string _levelAssetId)
        {
            // Absolute 1-based number: the level counts of earlier packs plus the position inside
            // its pack. With packs of 10 and 15 levels, the 3rd level of the second pack gives 13.
            PackInfo packInfo = this.GetPack(_levelAssetId);

            if(packInfo == null)
            {
                return -1;
            }

            int levelNumber = 0;

            for(int i = 0; i < this.PackInfoArray.Length; i++)
            {
                PackInfo item = this.PackInfoArray[i];

                // Reference comparison locates the same pack object returned by GetPack.
                if(item == packInfo)
                {
                    break;
                }

                levelNumber += item.GetLevelCount();
            }

            levelNumber += packInfo.GetRelativeLevelNumber(_levelAssetId);

            return levelNumber;
        }

        /// <summary>
        /// Проверяет, надо ли всегда показывать попытки.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Возвращает true, если уровень найден и всегда разблокирован, иначе false.</returns> 
        public bool IsLevelAlwaysUnlocked(string _levelAssetId)
        {
            // The development flag only takes effect in the editor or in debug builds; release
            // builds ignore it.
            if(this.AllLevelsUnlocked == true && (Application.isEditor || Debug.isDebugBuild))
            {
                return true;
            }

            LevelInfo levelInfo = this.GetLevelInfo(_levelAssetId);
        
            if(levelInfo == null)
            {
                return false;
            }
        
            return levelInfo.IsAlwaysUnlocked;
        }

        /// <summary>
        /// Возвращает идентификатор ассета заднего фона уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Идентификатор ассета заднего фона уровня.</returns>
        public string LevelGameplayBackgroundAssetId(string _levelAssetId)
        {
            PackInfo packInfo = GetPack(_levelAssetId);

            if(packInfo == null)
            {
                return null;
            }

            // Only these two packs have two background variants; every call draws a new random
            // choice and remembers it for the border getters.
            if (packInfo.PackId == "Pack001" || packInfo.PackId == "Pack003")
            {
                // The choice is stored so the border sprites match the background, so call this
                // before GetLeftBorderSprite and GetRightBorderSprite.
                FirstOrSecondSprite = Framework.Utility.GetRandomInt32(1);

                if (FirstOrSecondSprite == 1)
                {
                    return packInfo.LevelGameplayBackgroundAssetId;
                }
                else
                {
                    return packInfo.LevelGameplayBackgroundAssetIdSecond;
                }
            }
            else
            {
                return packInfo.LevelGameplayBackgroundAssetId;
            }
        }

        /// <summary>
        /// Возвращает идентификатор ассета заднего фона поля.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Идентификатор ассета заднего фона поля.</returns>
        public string LevelFieldBackgroundAssetId(string _levelAssetId)
        {
            PackInfo packInfo = GetPack(_levelAssetId);

            if(packInfo == null)
            {
                return null;
            }

            return packInfo.LevelFieldBackgroundAssetId;
        }

        /// <summary>
        /// Возвращает спрайт левой границы уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Спрайт левой границы уровня.</returns>
        public Sprite GetLeftBorderSprite(string _levelAssetId)
        {
            PackInfo packInfo = GetPack(_levelAssetId);

            if (packInfo == null)
            {
                return null;
            }

            // Reads the choice from the last background call; before any such call the field is 0,
            // which selects the second sprites.
            if (packInfo.PackId == "Pack001" || packInfo.PackId == "Pack003")
            {
                if(FirstOrSecondSprite == 1)
                {
                    return packInfo.LeftBorderSprite;
                }
                else
                {
                    return packInfo.SecondLeftBorderSprite;
                }
            }
            else
            {
                return packInfo.LeftBorderSprite;
            }
        }

        /// <summary>
        /// Возвращает спрайт правой границы уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Спрайт правой границы уровня.</returns>
        public Sprite GetRightBorderSprite(string _levelAssetId)
        {
            PackInfo packInfo = GetPack(_levelAssetId);

            if(packInfo == null)
            {
                return null;
            }

            if (packInfo.PackId == "Pack001" || packInfo.PackId == "Pack003")
            {
                if (FirstOrSecondSprite == 1)
                {
                    return packInfo.RightBorderSprite;
                }
                else
                {
                    return packInfo.SecondRightBorderSprite;
                }
            }
            else
            {
                return packInfo.RightBorderSprite;
            }
        }

        /// <summary>
        /// Проверяет, является ли указанный уровень последним.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Возвращает true, если указанный уровень последний, инчае false.</returns>
        public bool IsLast(string _levelAssetId)
        {
            PackInfo packInfo = this.GetPack(_levelAssetId);

            if(packInfo == null)
            {
                return false;
            }

            return packInfo.IsLast(_levelAssetId);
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
        /// Возвращает информацию об уровне по указанному номеру уровня.
        /// </summary>
        /// <param name="_levelNumber">Номер уровня.</param>
        /// <returns>Информация об уровне.</returns>
        public LevelInfo GetLevelInfo(int _levelNumber)
        {
            // k is the running total of levels through the current pack and l is the number still
            // left to skip. With packs of 10 and 15, level 13 reaches k = 25 in the second pack
            // with l = 3, giving its third entry.
            int k = 0;
            int l = _levelNumber;

            for(int i = 0, n = this.PackInfoArray.Length; i < n; i++)
            {
                PackInfo pack = this.PackInfoArray[i];
                int count = pack.GetLevelCount();

                k += count;

                if(count < l && k < _levelNumber)
                {
                    l -= count;
                }

                if(k >= _levelNumber)
                {
                    LevelInfo[] array = pack.LevelInfoList.ItemsArray;
                    int length = array.Length;

                    // Numbers outside 1 through the total count give null.
                    if(l > 0 && l <= length)
                    {
                        return array[l - 1];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Возвращает информацию об уровне по идентификатору ассета уровня.
        /// </summary>
        /// <param name="_levelAssetId">Идентификатор ассета уровня.</param>
        /// <returns>Информация об уровне.</returns>
        public LevelInfo GetLevelInfo(string _levelAssetId)
        {
            PackInfo packInfo = this.GetPack(_levelAssetId);

            if(packInfo == null)
            {
                return null;
            }

            return packInfo.GetLevelInfo(_levelAssetId);
        }

        /// <summary>
        /// First pack containing the id wins, so an id repeated across packs always resolves to the
        /// earliest pack.
        /// </summary>
        private PackInfo GetPack(string _levelAssetId)
        {
            for(int i = 0; i < this.PackInfoArray.Length; i++)
            {
                PackInfo packInfo = this.PackInfoArray[i];

                if(packInfo.Contains(_levelAssetId))
                {
                    return packInfo;
                }
            }

            return null;
        }

        private int FirstOrSecondSprite
        {
            get { return m_firstOrSecondSprite; }
            set { m_firstOrSecondSprite = value; }
        }

        

        [Header("UI")]
        [SerializeField]
        private Sprite m_defaultClosedSprite;
        [FormerlySerializedAs("m_defaultUnlockedLevelSprite")]
        [SerializeField]
        private Sprite m_defaultOpenedSprite;
        [FormerlySerializedAs("m_defaultCompletedLevelSprite")]
        [SerializeField]
        private Sprite m_defaultCompletedSprite;

        /// <summary>
        /// Надо ли всегда показывать попытки.
        /// </summary>
        [Header("Development")]
        [SerializeField]
        private bool m_allLevelsUnlocked;

        /// <summary>
        /// Not serialized; shared between the background and border getters.
        /// </summary>
        private int m_firstOrSecondSprite;
        [Space]
        [SerializeField]
        private PackInfo[] m_packInfoArray;
    }
}
