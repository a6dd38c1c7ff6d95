/*
 * Serializable id-to-asset pair filled in the Inspector and read-only in code. AssetInfoList turns
 * a list of these into its lookup table.
 */
using UnityEngine;

namespace Game.Assets
{
    [System.Serializable]
    public sealed class AssetInfo
    {
        [SerializeField]
        private string m_id;

        [SerializeField]
        private Object m_asset;

        public AssetInfo()
        { }

        public Object Object
        {
            get
            {
                return m_asset;
            }
        }

        public string Id
        {
            get
            {
                return m_id;
            }
        }
    }

}
