using System.Collections.Generic;
using System.Linq;
using Game.Assets;
using Game.Levels;
using Game.Panels;
using Game.Services;
using Game.Settings;
using UnityEngine;
using UnityEngine.UI;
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
        /// <summary>
        /// The map's length: MapPanel places the car by the index of the last of its 90 buttons.
        /// </summary>
        public const int LEVELS = 90;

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

        /// <summary>
        /// The map with its 90 buttons, Level1 first, as its prefab holds them, its road (each
        /// level's parking at x = its number) and car; the map's UI, and the level panel.
        /// </summary>
        public MapPanel Map(GlobalSettings _globalSettings)
        {
            GameObject car = new GameObject("Car");
            car.transform.SetParent(Holder, false);
            car.AddComponent<Animator>();
            Set(car.AddComponent<CarDriver>(), "m_speedTeleportation", 2f).m_carImage = car.AddComponent<Image>();
            RoadsOfLevels roads = ScriptableObject.CreateInstance<RoadsOfLevels>();
            roads.m_roads = Enumerable.Range(1, LEVELS).Select(_number => new PointsOfLevel { m_parking = new Vector3(_number, 0f, 0f) }).ToList();
            MapPanel map = Set(Set(Panel<MapPanel>(), "m_globalSettings", _globalSettings), "m_timerPlaceholderKey", "map_txt_lives_full");
            RoadList.RoadPointer road = Child<RoadList.RoadPointer>(map);
            Set(road, "m_roads", roads);
            Set(road, "m_parent", road.transform);
            Set(road, "m_globalSettings", _globalSettings);
            Set(road, "m_carAvatarPrefab", car);
            Set(road, "horizontalScrool", Child<ScrollRect>(map));
            Set(map, "m_roadPointer", road);
            for (int number = 1; number <= LEVELS; number++)
            {
                LevelButton button = Set(Set(Child<LevelButton>(map), "m_globalSettnings", _globalSettings), "m_levelNumberValue", number);
                button.GetComponent<Button>().interactable = false;
                Set(button, "m_boxImage", Child<Image>(button));
                Set(button, "m_dishImage", Child<Image>(button));
                Set(button, "m_stars", new[] { Child<Image>(button).gameObject, Child<Image>(button).gameObject, Child<Image>(button).gameObject });
            }

            MapUIPanel mapUI = Panel<MapUIPanel>();
            mapUI.gameObject.AddComponent<CanvasScaler>();
            mapUI.uiLayer = Child<RectTransform>(mapUI).gameObject;
            mapUI.CurentLivesField = Child<Text>(mapUI);
            mapUI.CurentCoinsField = Child<Text>(mapUI);
            mapUI.TimeTillNewLife = Child<Text>(mapUI);
            mapUI.AddLifesButton = Child<Button>(mapUI);
            Set(mapUI, "worksLayer", Child<RectTransform>(mapUI).gameObject);

            LevelPanel level = Panel<LevelPanel>();
            Set(level, "m_levelDescriptionText", Child<Text>(level));
            Set(level, "m_levelNameText", Child<Text>(level));
            Set(level, "m_outClickObj", Child<OutClickReaction>(level));
            return map;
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

        /// <summary>The map's levels in turn, each naming the next; the ids come from their numbers.</summary>
        public static LevelInfo[] LevelChain(string _idFormat)
        {
            var levels = new LevelInfo[LEVELS];
            for (int i = 0; i < LEVELS; i++)
            {
                levels[i] = LevelInfo(string.Format(_idFormat, i + 1), i + 1 < LEVELS ? string.Format(_idFormat, i + 2) : null);
            }
            return levels;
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
