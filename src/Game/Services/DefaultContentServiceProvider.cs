/*
 * Creates, recycles and destroys game objects built from assets looked up by id in a serialized
 * AssetInfoList, and it also keeps a registry of in-game panels and a stack of spare fade panels.
 * When an entity is requested with pooling, it comes first from an EntityPool component registered
 * for its asset id, then from a per-id list of parked entities, and only then from a fresh
 * instance of the asset. Destroy with pooling hands entities back along the same route. The
 * id-to-pool table is rebuilt from the serialized pool list in OnEnable, so pools added to the
 * list later are not found until the component is enabled again. Parked entities are deactivated
 * and kept under a child object named Pool, which is created on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Types;
using Game.Assets;
using Game.Types;
using UnityEngine;
using Game.Panels;

namespace Game.Services
{
    [DisallowMultipleComponent]
    public sealed class DefaultContentServiceProvider : AComponent, IContentServiceProvider
    {
        /// <summary>
        /// Every creation path looks assets up here; Find returns false for an unknown id, which
        /// makes the Create methods return null.
        /// </summary>
        [SerializeField]
        private AssetInfoList m_assetInfoList;

        /// <summary>
        /// Per-asset-id lists of parked entities, used for ids with no EntityPool; a list is
        /// created on first request and stays in the dictionary even when empty.
        /// </summary>
        private Dictionary<string, List<Entity>> m_entityListDictionary;

        /// <summary>
        /// Maps an EntityPool's Id to that pool; only UpdatePoolLookupTable fills it.
        /// </summary>
        private Dictionary<string, EntityPool> m_poolsLookupTable;

        /// <summary>
        /// Panels added through AddPanelInList, kept in insertion order, which decides which panel
        /// TryGetPanel returns when several share a type.
        /// </summary>
        private List<Panel> _panelInGame;

        /// <summary>
        /// Parent of all parked entities; PoolGameObject creates it on demand if the serialized
        /// reference is empty.
        /// </summary>
        [ReadOnly]
        [SerializeField]
        private GameObject m_poolGameObject;

        /// <summary>
        /// Pools assigned in the inspector; every loop over this list skips null entries.
        /// </summary>
        [SerializeField]
        private List<EntityPool> m_poolsList;

        private IDictionary<string, List<Entity>> EntityListDictionary
        {
            get
            {
                if (m_entityListDictionary == null)
                {
                    m_entityListDictionary = new Dictionary<string, List<Entity>>();
                }

                return m_entityListDictionary;
            }
        }

        private IDictionary<string, EntityPool> PoolsLookupTable
        {
            get
            {
                if (m_poolsLookupTable == null)
                {
                    m_poolsLookupTable = new Dictionary<string, EntityPool>();
                }

                return m_poolsLookupTable;
            }
        }

        private AssetInfoList AssetInfoList
        {
            get { return m_assetInfoList; }
        }

        /// <summary>
        /// Creates a child named "Pool" on demand; passing false to SetParent turns the new
        /// object's identity pose into its local pose, so it sits at this object's origin.
        /// </summary>
        private GameObject PoolGameObject
        {
            get
            {
                if (m_poolGameObject == null)
                {
                    GameObject poolGameObject = new GameObject("Pool");

                    Transform poolTransform = poolGameObject.transform;
                    poolTransform.SetParent(transform, false);

                    m_poolGameObject = poolGameObject;
                }

                return m_poolGameObject;
            }
        }

        private List<EntityPool> PoolsList
        {
            get
            {
                if (m_poolsList == null)
                {
                    m_poolsList = new List<EntityPool>();
                }

                return m_poolsList;
            }
        }

        private List<Panel> PanelInGame
        {
            get
            {
                if (_panelInGame == null)
                {
                    _panelInGame = new List<Panel>();
                }

                return _panelInGame;
            }
        }

        private Transform PoolTransform
        {
            get { return PoolGameObject.transform; }
        }

        /// <summary>
        /// Runs each time the component is enabled; PoolsLookupTable is cleared and rebuilt from
        /// PoolsList each time.
        /// </summary>
        private void OnEnable()
        {
            UpdatePoolLookupTable();
        }

        /// <summary>
        /// Only the enabled flag of each pool component changes; the lookup table ignores this
        /// flag, so Create and Destroy still route to disabled pools.
        /// </summary>
        public void EnablePools()
        {
            for (int i = 0; i < PoolsList.Count; i++)
            {
                EntityPool entityPool = PoolsList[i];
                if (entityPool == null)
                {
                    continue;
                }

                entityPool.enabled = true;
            }
        }

        public void DisablePools()
        {
            for (int i = 0; i < PoolsList.Count; i++)
            {
                EntityPool entityPool = PoolsList[i];
                if (entityPool == null)
                {
                    continue;
                }

                entityPool.enabled = false;
            }
        }

        /// <summary>
        /// Destroys the parked entities for one id; an unknown id just leaves a new empty list
        /// behind, because GetEntityList creates one.
        /// </summary>
        public void ClearPool(string _assetId)
        {
            List<Entity> entityList = GetEntityList(_assetId);
            ClearPool(entityList);
        }

        /// <summary>
        /// The lists are emptied while the dictionary's values are enumerated, and the dictionary
        /// is cleared only after the loop, since removing keys during the foreach would invalidate
        /// the enumerator. Entities held by EntityPool components are left alone.
        /// </summary>
        public void ClearPools()
        {
            IDictionary<string, List<Entity>> entityListDictionary = EntityListDictionary;
            ICollection<List<Entity>> valueCollection = EntityListDictionary.Values;

            foreach (List<Entity> entityList in valueCollection)
            {
                ClearPool(entityList);
            }

            entityListDictionary.Clear();
        }

        /// <summary>
        /// Turns a placeholder object carrying Metadata into a real entity: the id is checked
        /// against AssetInfoList, an entity is taken from a pool or instantiated, its AssetId is
        /// set and its Bundle loaded, and Replace puts it where the placeholder was and moves the
        /// placeholder's children onto it. Returns null for an unknown id; the placeholder stays in
        /// the scene with no children.
        /// </summary>
        public Entity Create(Metadata _metadata)
        {
            AssetInfoList assetInfoList = AssetInfoList;

            string assetId = _metadata.Id;

            UnityEngine.Object asset;
            if (assetInfoList.Find(assetId, out asset))
            {
                GameObject source = _metadata.gameObject;

                Entity entity = Create<Entity>(assetId, true);

                Transform entityTransform = entity.transform;

                Bundle bundle = _metadata.Bundle;

                Entity entityComponent = entityTransform.GetComponent<Entity>();
                entityComponent.AssetId = assetId;
                entityComponent.Load(bundle);

                Replace(source.transform, entityTransform);

                return entityComponent;
            }

            return null;
        }

        /// <summary>
        /// Entity requests with pooling try a registered EntityPool for the id first, then the
        /// oldest parked entity in the per-id list (index 0), which OnPop reactivates and OnReset
        /// resets, and last a fresh instance. For example, if A and then B were parked for id "x",
        /// the first call returns A. Any other T skips pooling and instantiates the asset cast to
        /// T.
        /// </summary>
        public T Create<T>(string _assetId, bool _usePool) where T : UnityEngine.Object
        {
            Type type = typeof(T);
            if (type == typeof(Entity))
            {
                Entity entity = null;

                if (_usePool)
                {
                    if (PoolsLookupTable.ContainsKey(_assetId))
                    {
                        EntityPool entityPool = PoolsLookupTable[_assetId];
                        entity = entityPool.PoolObject;
                    }
                    else
                    {
                        List<Entity> entityList = GetEntityList(_assetId);

                        if (entityList.Count > 0)
                        {
                            entity = entityList[0];
                            entityList.RemoveAt(0);

                            OnPop(entity);
                            OnReset(entity);
                        }
                        else
                        {
                            // Because entity is typed Entity, this calls the non-generic overload,
                            // so the new instance gets its AssetId; the result is null if the id
                            // is unknown.
                            Create(_assetId, out entity);
                        }
                    }
                }
                else
                {
                    Create(_assetId, out entity);
                }

                return entity as T;
            }

            // Non-Entity types go through the generic overload, which sets no id.
            T asset = null;
            Create(_assetId, out asset);


            return asset;
        }



        /// <summary>
        /// With pooling, the entity goes back to the EntityPool registered for its AssetId, or
        /// otherwise into the per-id list (added once only), where OnPush deactivates and reparents
        /// it. Without pooling, Unity's Destroy removes its game object. The AssetId set by the
        /// Create paths picks the pool.
        /// </summary>
        public void Destroy(Entity _entity, bool _usePool)
        {
            if (_usePool)
            {
                string assetId = _entity.AssetId;
                if (PoolsLookupTable.ContainsKey(assetId))
                {
                    EntityPool entityPool = PoolsLookupTable[assetId];
                    entityPool.PoolObject = _entity;
                }
                else
                {
                    List<Entity> entityList = GetEntityList(assetId);

                    if (!entityList.Contains(_entity))
                    {
                        entityList.Add(_entity);
                    }

                    OnPush(_entity);
                }
            }
            else
            {
                Destroy(_entity.gameObject);
            }


        }



        /// <summary>
        /// Destroys each entity's game object first and empties the list afterwards; the list keeps
        /// its size during the loop, so the indexes stay valid.
        /// </summary>
        private void ClearPool(List<Entity> _entityList)
        {
            if (_entityList.Count > 0)
            {
                for (int i = 0; i < _entityList.Count; i++)
                {
                    Entity entity = _entityList[i];
                    Destroy(entity.gameObject);
                }

                _entityList.Clear();
            }
        }

        /// <summary>
        /// Instantiates the asset as a GameObject and stamps its Entity component with the id,
        /// which Destroy later uses to choose the pool.
        /// </summary>
        private bool Create(string _assetId, out Entity _entity)
        {
            AssetInfoList assetInfoList = AssetInfoList;

            UnityEngine.Object asset;
            if (assetInfoList.Find(_assetId, out asset))
            {
                GameObject gameObject = Instantiate(asset as GameObject);

                Entity entity = gameObject.GetComponent<Entity>();
                
                entity.AssetId = _assetId;

                _entity = entity;

                return true;

            }

            _entity = null;

            return false;
        }
        private bool Create<T>(string _assetId, out T _asset) where T : UnityEngine.Object
        {
            AssetInfoList assetInfoList = AssetInfoList;

            UnityEngine.Object asset;
            if (assetInfoList.Find(_assetId, out asset))
            {
                _asset = Instantiate(asset as T);

                return true;
            }

            _asset = null;

            return false;
        }

        /// <summary>
        /// Get-or-create: always returns a list and registers a new one for an unseen id, so
        /// callers never get null.
        /// </summary>
        private List<Entity> GetEntityList(string _assetId)
        {
            IDictionary<string, List<Entity>> entityListDictionary = EntityListDictionary;

            List<Entity> entityList;
            if (!entityListDictionary.TryGetValue(_assetId, out entityList))
            {
                entityList = new List<Entity>();
                entityListDictionary[_assetId] = entityList;
            }

            return entityList;
        }

        /// <summary>
        /// Reverses OnPush: reactivates the entity and detaches it to the scene root.
        /// </summary>
        private void OnPop(Entity _entity)
        {
            GameObject entityGameObject = _entity.gameObject;
            entityGameObject.SetActive(true);

            Transform entityTransform = _entity.Transform;
            entityTransform.SetParent(null);
        }

        /// <summary>
        /// Passing false keeps the entity's local pose under the pool parent instead of preserving
        /// its world position.
        /// </summary>
        private void OnPush(Entity _entity)
        {
            GameObject entityGameObject = _entity.gameObject;
            entityGameObject.SetActive(false);

            Transform entityTransform = _entity.Transform;
            Transform poolTransform = PoolTransform;
            entityTransform.SetParent(poolTransform, false);
        }

        /// <summary>
        /// Clears leftover state from the entity's last use: Reset is called on the transform, and
        /// the sprite renderer at index 0, if there is one, is set back to white.
        /// </summary>
        private void OnReset(Entity _entity)
        {
            Transform entityTransform = _entity.Transform;
            entityTransform.Reset();

            SpriteRenderer backgroundSpriteRenderer = _entity.GetSpriteRenderer(0);
            if (backgroundSpriteRenderer != null)
            {
                backgroundSpriteRenderer.color = Color.white;
            }
        }

        /// <summary>
        /// World position and rotation are copied before reparenting, and SetParent without a flag
        /// keeps the world pose, so they survive. localScale is set afterwards so it matches the
        /// source's relative to the same parent.
        /// </summary>
        private void Replace(Transform _sourceTransform, Transform _targetTransform)
        {
            _targetTransform.position = _sourceTransform.position;
            _targetTransform.rotation = _sourceTransform.rotation;
            _targetTransform.SetParent(_sourceTransform.parent);
            _targetTransform.localScale = _sourceTransform.localScale;

            // Always takes child 0, because each SetParent removes that child from the source and
            // shifts the rest down; a rising index would skip every other child.
            while (_sourceTransform.childCount > 0)
            {
                Transform sourceTransform = _sourceTransform.GetChild(0);
                sourceTransform.SetParent(_targetTransform);
            }
        }

        private void UpdatePoolLookupTable()
        {
            PoolsLookupTable.Clear();
            for (int i = 0; i < PoolsList.Count; i++)
            {
                EntityPool entityPool = PoolsList[i];
                if (entityPool == null)
                {
                    continue;
                }

                // Add throws on a duplicate id when two pools share an id.
                PoolsLookupTable.Add(entityPool.Id, entityPool);
            }
        }

        /// <summary>
        /// Spare fade panels, handed out last in, first out.
        /// </summary>
        Stack<FadePanel> _fadePanelStack = new Stack<FadePanel>();

        /// <summary>
        /// Returns the first registered panel that is T or derives from T, with false and null if
        /// there is none.
        /// </summary>
        public bool TryGetPanel<T>(out T panel) where T : Panel
        {
            panel = null;
            foreach (Panel item in PanelInGame)
            {
                if (item is T)
                {
                    panel = item as T;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Nothing checks for duplicates, so the same panel can be listed twice.
        /// </summary>
        public void AddPanelInList<T>(T panel) where T : Panel
        {
            PanelInGame.Add(panel);
        }

        /// <summary>
        /// Matches by type T, not by the instance passed in, so the first listed panel of that type
        /// is removed, which may be a different object. Returning right after Remove stops the
        /// foreach from going on over the changed list.
        /// </summary>
        public bool TryRemovePanelInList<T>(T panel) where T : Panel
        {
            foreach (Panel item in PanelInGame)
            {
                if (item is T)
                {
                    PanelInGame.Remove(item);
                    return true;
                }
            }

            print("Not found panel in List PanelInGame");
            return false;
        }

        /// <summary>
        /// Unity's bool conversion drops null and destroyed panels.
        /// </summary>
        public void SetFadePanelInPool(FadePanel fadePanel)
        {
            if (fadePanel)
            {
                _fadePanelStack.Push(fadePanel);
            }
        }

        /// <summary>
        /// Pops the panel stored most recently; returns false with null when the stack is empty.
        /// </summary>
        public bool TryGetFadePanel(out FadePanel panel)
        {
            panel = null;
            if (_fadePanelStack.Count > 0)
            {
                panel = _fadePanelStack.Pop();
                return true;
            };
            return false;

        }
    }
}
