using System.Collections.Generic;
using Game.Assets;
using Game.Levels;
using Game.Panels;
using Game.Services;
using UnityEngine;
using static Game.Host.Prefabs;

namespace Game.Tests
{
    /// <summary>
    /// The assets a scene's code asks for, built the way the project holds them: prefab templates
    /// under an inactive holder, out of the scene like prefab assets, listed under their ids in the
    /// content provider's AssetInfoList; and the pack list of levels.
    /// </summary>
    internal sealed class PrefabShelf
    {
        private readonly List<AssetInfo> m_assets = new List<AssetInfo>();

        public readonly Transform Holder;

        public PrefabShelf()
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            Holder = holder.transform;
        }

        #region Prefabs

        /// <summary>A prefab listed under its asset id.</summary>
        public T Prefab<T>(string _assetId) where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            gameObject.transform.SetParent(Holder, false);
            Add(_assetId, gameObject);
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// A panel's prefab: the panel, its Canvas and CanvasGroup, and a first child, which the
        /// slide animations move.
        /// </summary>
        public T Panel<T>() where T : Panel
        {
            var panel = Prefab<T>(AssetUtility.GetAssetId<T>());
            panel.gameObject.AddComponent<RectTransform>();
            Child<RectTransform>(panel, "Content");
            return panel;
        }

        /// <summary>Adds an asset the content provider finds by its id.</summary>
        public void Add(string _id, Object _asset)
        {
            m_assets.Add(Set(Set(new AssetInfo(), "m_id", _id), "m_asset", _asset));
        }

        /// <summary>Gives the content provider this shelf's asset list.</summary>
        public DefaultContentServiceProvider Content(DefaultContentServiceProvider _provider)
        {
            return Set(_provider, "m_assetInfoList", Set(ScriptableObject.CreateInstance<AssetInfoList>(), "m_assetInfoList", m_assets));
        }

        public static T Child<T>(Component _parent, string _name = null) where T : Component
        {
            var child = new GameObject(_name ?? typeof(T).Name);
            child.transform.SetParent(_parent.transform, false);
            child.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        public static T Inactive<T>(string _name = null) where T : Component
        {
            var gameObject = new GameObject(_name ?? typeof(T).Name);
            gameObject.SetActive(false);
            return gameObject.AddComponent<T>();
        }

        #endregion

        #region Levels

        public static LevelInfo LevelInfo(string _id, string _nextId = null, GameObject _asset = null)
        {
            return Set(Set(Set(new LevelInfo(), "m_levelId", _id), "m_nextLevelId", _nextId), "m_levelAsset", _asset);
        }

        public static PackInfo Pack(string _packId, params LevelInfo[] _levels)
        {
            return Set(Set(new PackInfo(), "m_packId", _packId), "m_levelInfoList", Set(new LevelInfoList(), "m_itemsArray", _levels));
        }

        public static PackInfoList PackList(params PackInfo[] _packs)
        {
            return Set(ScriptableObject.CreateInstance<PackInfoList>(), "m_packInfoArray", _packs);
        }

        #endregion
    }
}
