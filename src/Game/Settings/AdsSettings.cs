/*
 * Per-placement ad settings edited in the inspector. AdsSettings scans its AdsData array for the
 * first entry whose placement equals the one asked for, and returns that entry's reward count or
 * timeout. A null array or no match gives 0.
 */
using UnityEngine;

namespace Game.Settings
{
    [System.Serializable]
    public class AdsData
    {
        [SerializeField]
        private string _placement;

        /// <summary>
        /// Hidden from the inspector but still serialized, so a value already stored in the asset
        /// is kept.
        /// </summary>
        [SerializeField, HideInInspector]
        private bool _isUseExternalReward;

        [SerializeField]
        private int _internalRewardCount;

        [SerializeField, Tooltip("Время, через которое будет показана следующая реклама.")]
        private int _adTimeOutInMinutes;

        public string Placement
        {
            get { return _placement; }
        }

        public bool IsUseExternalReward
        {
            get { return _isUseExternalReward; }
        }

        /// <summary>
        /// Both numeric getters return absolute values, so a negative inspector entry counts as
        /// positive: -3 gives 3.
        /// </summary>
        public int InternalRewardCount
        {
            get { return Mathf.Abs(_internalRewardCount); }
        }

        public int AdTimeOutInMinutes
        {
            get { return Mathf.Abs(_adTimeOutInMinutes); }
        }
    } 

    [CreateAssetMenu(fileName = "AdsSettings", menuName = "Game/Settings/AdsSettings Settings")]
    public class AdsSettings : ScriptableObject
    {
        [SerializeField]
        private AdsData[] _adsData;

        /// <summary>
        /// Placements are compared with ordinal string equality, so case matters; when placements
        /// are duplicated, the earlier entry wins.
        /// </summary>
        public int GetInternalReward(string placement)
        {
            if (_adsData == null)
            {
                return 0;
            }

            var length = _adsData.Length;
            for (int i = 0; i < length; i++)
            {
                var data = _adsData[i];
                if (data.Placement == placement)
                {
                    return data.InternalRewardCount;
                }
            }

            return 0;
        }

        public int GetAdTimeOutInMinutes(string placement)
        {
            if (_adsData == null)
            {
                return 0;
            }

            var length = _adsData.Length;
            for (int i = 0; i < length; i++)
            {
                var data = _adsData[i];
                if (data.Placement == placement)
                {
                    return data.AdTimeOutInMinutes;
                }
            }

            return 0;
        }
    }
}
