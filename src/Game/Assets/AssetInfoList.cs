/*
 * ScriptableObject asset that holds an Inspector-edited list of AssetInfo entries and answers
 * lookups by id. The first Find copies the list into a dictionary, and later lookups reuse that
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Assets
{
    [CreateAssetMenu(fileName = "AssetInfoList", menuName = "Game/NEW/Data/AssetInfoList")]
    public sealed class AssetInfoList : AScriptableObject
    {
        [SerializeField]
        private List<AssetInfo> m_assetInfoList;

        /// <summary>
        /// For fast access.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> m_assetInfoDictionary;

        public AssetInfoList() { }

        private Dictionary<string, UnityEngine.Object> AssetInfoDictionary
        {
            get
            {
                // Built once and cached, so edits to m_assetInfoList after the first lookup are
                // not seen; a missing list yields an empty dictionary.
                if (m_assetInfoDictionary == null)
                {
                    var dictionary = new Dictionary<string, UnityEngine.Object>();

                    if (m_assetInfoList != null)
                    {
                        int assetCount = m_assetInfoList.Count;
                        if (assetCount > 0)
                        {
                            for (int i = 0; i < assetCount; i++)
                            {
                                var info = m_assetInfoList[i];
                                var asset = info.Object;
                                var id = info.Id;
                                // Assigning through the indexer means a duplicate id keeps the
                                // later entry's asset and does not throw.
                                dictionary[id] = asset;
                            }
                        }

                    }

                    m_assetInfoDictionary = dictionary;
                }

                return m_assetInfoDictionary;
            }
        }

        /// <summary>
        /// Find asset by its id.
        /// </summary>
        public bool Find(string _assetId, out UnityEngine.Object _object)
        {
            var dictionary = AssetInfoDictionary;
            // An unknown id returns false with a null _object.
            return dictionary.TryGetValue(_assetId, out _object);
        }
    }
}
