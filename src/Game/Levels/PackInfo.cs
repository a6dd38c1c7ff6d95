/*
 * A serialized description of one level pack: its id, background asset ids, border sprites and its
 * list of levels. The gameplay background and both border sprites each have a second variant, and
 * PackInfoList picks between first and second together for the packs it names. Every level query
 * is forwarded to the LevelInfoList, which finds a level by comparing LevelId, so a level id
 * unknown to this pack gets -1, null or false.
 */
using System;
using UnityEngine;

namespace Game.Levels
{
    [Serializable]
    public class PackInfo
    {
        public PackInfo()
        {
        }

        public string LevelGameplayBackgroundAssetId
        {
            get { return m_levelGameplayBackgroundAssetId; }
        }

        /// <summary>
        /// The alternative to LevelGameplayBackgroundAssetId; it is used together with
        /// SecondLeftBorderSprite and SecondRightBorderSprite.
        /// </summary>
        public string LevelGameplayBackgroundAssetIdSecond
        {
            get { return m_levelGameplayBackgroundAssetIdSecond; }
        }

        public string LevelFieldBackgroundAssetId
        {
            get { return m_levelFieldBackgroundAssetId; }
        }

        public LevelInfoList LevelInfoList
        {
            get
            {
                // Creates an empty list on first access when nothing was serialized, so the
                // forwarding methods below never dereference null and report zero levels.
                if(m_levelInfoList == null)
                {
                    m_levelInfoList = new LevelInfoList();
                }

                return m_levelInfoList;
            }
        }

        public Sprite LeftBorderSprite
        {
            get { return m_leftBorderSprite; }
        }

        public Sprite SecondLeftBorderSprite
        {
            get { return m_leftBorderSpriteSecond; }
        }

        public Sprite RightBorderSprite
        {
            get { return m_rightBorderSprite; }
        }

        public Sprite SecondRightBorderSprite
        {
            get { return m_rightBorderSpriteSecond; }
        }

        public string PackId
        {
            get { return m_packId; }
        }

        public int GetLevelCount()
        {
            return this.LevelInfoList.GetLevelCount();
        }

        /// <summary>
        /// Gives the 1-based position of the level inside this pack, or -1 when it is absent.
        /// </summary>
        public int GetRelativeLevelNumber(string _levelAssetId)
        {
            return this.LevelInfoList.GetRelativeLevelNumber(_levelAssetId);
        }

        public bool IsLevelAlwaysUnlocked(string _levelAssetId)
        {
            return this.LevelInfoList.IsLevelAlwaysUnlocked(_levelAssetId);
        }

        /// <summary>
        /// Also returns true for a level this pack does not contain, because Next then returns
        /// null.
        /// </summary>
        public bool IsLast(string _levelAssetId)
        {
            return this.LevelInfoList.IsLast(_levelAssetId);
        }

        public GameObject Asset(string _levelAssetId)
        {
            return this.LevelInfoList.Asset(_levelAssetId);
        }

        public string Next(string _levelAssetId)
        {
            return this.LevelInfoList.Next(_levelAssetId);
        }

        public string GetTutorialId(string _levelAssetId)
        {
            return this.LevelInfoList.GetTutorialId(_levelAssetId);
        }

        public bool Contains(string _levelAssetId)
        {
            return this.LevelInfoList.Contains(_levelAssetId);
        }

        public LevelInfo GetLevelInfo(string _levelAssetId)
        {
            return this.LevelInfoList.GetLevelInfo(_levelAssetId);
        }


        /// <summary>
        /// PackInfoList compares this id with fixed pack ids to decide whether the second
        /// background and border variants may be chosen.
        /// </summary>
        [SerializeField]
        private string m_packId;
        [SerializeField]
        private string m_levelGameplayBackgroundAssetId;
        [SerializeField]
        private string m_levelGameplayBackgroundAssetIdSecond;
        [SerializeField]
        private string m_levelFieldBackgroundAssetId;
        [SerializeField]
        private Sprite m_leftBorderSprite;
        [SerializeField]
        private Sprite m_rightBorderSprite;
        [SerializeField]
        private Sprite m_leftBorderSpriteSecond;
        [SerializeField]
        private Sprite m_rightBorderSpriteSecond;
        [SerializeField]
        private LevelInfoList m_levelInfoList;
    }
}
