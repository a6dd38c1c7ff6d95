/*
 * Shows and hides UI panels as a stack of layers. Showing creates the panel under a "Panels" child
 * object and puts it in the top layer, or, when modal, in a new layer that locks the one below; it
 * then animates the panel in a coroutine. Hiding finds the panel from the top layer down, animates
 * it out, removes it and destroys it. After every push or pop, empty layers are dropped and
 * sorting orders are renumbered, with each later layer starting higher. Panels stay locked while
 * they animate, and Escape reaches only an unlocked top panel.
 */
namespace Game.Services
{
    using JetBrains.Annotations;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;


    using Framework.Events;
    using Framework.Types;

    using Game.Assets;
    using Game.Events;
    using Game.Panels;
    using Game.Services;

    [DisallowMultipleComponent]
    public sealed class DefaultUIServiceProvider : AComponent, IUIServiceProvider
    {
        #region Fields

        [SerializeField]
        private Layout m_layout;

        [ReadOnly]
        [SerializeField]
        private GameObject m_panelsGameObject;

        [ReadOnly]
        [SerializeField]
        private List<UILayer> m_layersList;

        #endregion Fields

        #region Properties

        public Layout Layout
        {
            get
            {
                return m_layout;
            }
            set
            {
                m_layout = value;
            }
        }

        public Vector3 MiddleCenterPosition
        {
            get
            {
                return Layout.MiddleCenterPosition;
            }
        }

        /// <summary>
        /// Offsets the middle center by one full Layout.Size height, not half. With the center at
        /// (0, 0, 0) and a size of (10, 6), this gives (0, 6, 0), and BottomCenterPosition gives
        /// (0, -6, 0). The left and right positions do the same with the width.
        /// </summary>
        public Vector3 TopCenterposition
        {
            get
            {
                Vector3 pos = Layout.MiddleCenterPosition;
                pos.y += Layout.Size.y;

                return pos;
            }
        }

        public Vector3 MiddleLeftPosition
        {
            get
            {
                Vector3 pos = Layout.MiddleCenterPosition;
                pos.x -= Layout.Size.x;

                return pos;
            }
        }

        public Vector3 BottomCenterPosition
        {
            get
            {
                Vector3 pos = Layout.MiddleCenterPosition;
                pos.y -= Layout.Size.y;

                return pos;
            }
        }

        public Vector3 MiddleRightPosition
        {
            get
            {
                Vector3 pos = Layout.MiddleCenterPosition;
                pos.x += Layout.Size.x;

                return pos;
            }
        }

        /// <summary>
        /// Created lazily on first use; SetParent with false keeps the new object's identity local
        /// transform, so it sits at this transform's origin. Every created panel is parented here.
        /// </summary>
        private GameObject PanelsGameObject
        {
            get
            {
                if (m_panelsGameObject == null)
                {
                    var go = new GameObject("Panels");
                    var trans = go.transform;
                    trans.SetParent(transform, false);
                    m_panelsGameObject = go;
                }

                return m_panelsGameObject;
            }
        }

        public Transform PanelsTransform
        {
            get
            {
                return PanelsGameObject.transform;
            }
        }

        /// <summary>
        /// Lazily allocated, so the list is never null even when nothing was serialized. Index 0 is
        /// the bottom layer and the last index is the top one.
        /// </summary>
        private List<UILayer> LayersList
        {
            get
            {
                if (m_layersList == null)
                {
                    m_layersList = new List<UILayer>();
                }

                return m_layersList;
            }
        }

        #endregion Properties

        #region Methods

        #region IUIServiceProvider

        /// <summary>
        /// Looks the panel up by type from the top layer down and starts its hide routine. It
        /// returns null when no panel of type T is shown. The returned coroutine can be yielded on
        /// to wait for the hide to finish.
        /// </summary>
        public YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation) where T : Panel
        {
            T panel;
            if (TryGetPanel<T>(out panel))
            {
                var routine = DoHidePanelRoutine(panel, _hideAnimation);
                return StartCoroutine(routine);
            }

            return null;
        }

        /// <summary>
        /// Skips the type lookup and hides this exact panel; a panel that tests false, such as
        /// null, gives null. The panel must still be in a layer when its animation ends, because
        /// the routine then pops it.
        /// </summary>
        public YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation, T _panel) where T : Panel
        {
            if (_panel)
            {
                var routine = DoHidePanelRoutine(_panel, _hideAnimation);
                return StartCoroutine(routine);
            }

            return null;
        }

        public YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation, out T _panel) where T : Panel
        {
            if (TryGetPanel(out _panel))
            {
                var routine = DoHidePanelRoutine(_panel, _hideAnimation);
                return StartCoroutine(routine);
            }

            return null;
        }

        /// <summary>
        /// Creates a new instance on every call, so showing the same type twice gives two panels.
        /// StartCoroutine runs the routine up to its first yield at once, so the panel is already
        /// pushed into its layer when this returns.
        /// </summary>
        public YieldInstruction DoShowPanel<T>(EShowAnimation _showAnimation, bool _asModal) where T : Panel
        {
            var panel = CreatePanel<T>();
            var routine = DoShowPanelRoutine(panel, _showAnimation, _asModal);
            return StartCoroutine(routine);
        }

        public YieldInstruction DoShowPanel<T>(EShowAnimation _showAnimation, bool _asModal, out T _panel) where T : Panel
        {
            var panel = CreatePanel<T>();
            _panel = panel;
            var routine = DoShowPanelRoutine(panel, _showAnimation, _asModal);
            return StartCoroutine(routine);
        }

        #endregion IUIServiceProvider

        /// <summary>
        /// Escape goes to the top panel of the top layer, if that panel reacts to it and is not
        /// locked by its show or hide.
        /// </summary>
        private void Update()
        {
            var layersList = LayersList;
            if (Input.GetKeyDown(KeyCode.Escape) && layersList.Count > 0)
            {
                var layer = layersList[layersList.Count - 1];
                var panel = layer.GetPanel(layer.Count - 1);
                var reaction = panel as IEscapeKeyReaction;
                if (reaction != null && !panel.IsLocked)
                {
                    reaction.React();
                }
            }
        }

        /// <summary>
        /// Drops empty layers and gives each remaining layer a starting sorting order equal to the
        /// panel count of the layers below it. For example, with layers of 3 and 2 panels, the
        /// first gets 0 and the second gets 3. The index advances only when nothing was removed,
        /// because Remove shifts the next layer into the current slot.
        /// </summary>
        private void UpdatePanelListSortingOrder()
        {
            var layersList = LayersList;
            int startSortingOrder = 0;
            for (int i = 0; i < layersList.Count;)
            {
                var layer = layersList[i];
                if (layer.IsEmpty)
                {
                    layersList.Remove(layer);
                    continue;
                }

                layer.UpdatePanelListSortingOrder(startSortingOrder);
                startSortingOrder += layer.Count;

                i++;
            }
        }

        /// <summary>
        /// OnStartPanelHide fires before the lock. OnEndPanelHide fires after the panel has left
        /// its layer but before ContentServiceProvider destroys it, so listeners still receive a
        /// live panel. The lock keeps Escape away from the panel while it animates.
        /// </summary>
        private IEnumerator DoHidePanelRoutine(Panel _panel, EHideAnimation _hideAnimation)
        {
            EventServiceProvider.OnStartPanelHide(_panel);

            _panel.IsLocked = true;
            yield return _panel.DoAnimationHide(_hideAnimation, 0f);
            _panel.IsLocked = false;

            // Popping after the animation keeps the panel in its layer, and in its sorting order,
            // while it animates out.
            PopPanel(_panel);

            EventServiceProvider.OnEndPanelHide(_panel);

            ContentServiceProvider.Destroy(_panel, false);
        }

        private IEnumerator DoShowPanelRoutine(Panel _panel, EShowAnimation _showAnimation, bool _asModal)
        {
            EventServiceProvider.OnStartPanelShow(_panel);

            // Pushed before the animation starts, so a modal panel locks the layer below for the
            // whole show.
            PushPanel(_panel, _asModal);

            _panel.IsLocked = true;
            yield return _panel.DoAnimationShow(_showAnimation, 0f);

            // A panel covered by a newer modal layer while it animated stays locked.
            int layerIndex;
            if (GetLayer(_panel, out layerIndex) != null && layerIndex == LayersList.Count - 1)
            {
                _panel.IsLocked = false;
            }

            EventServiceProvider.OnEndPanelShow(_panel);
        }

        /// <summary>
        /// Adds an empty layer when there is none, so a non-modal push always has a layer to join.
        /// </summary>
        private UILayer GetTopLayer()
        {
            var layersList = LayersList;
            int layersCount = layersList.Count;
            if (layersCount == 0)
            {
                UILayer layer = new UILayer();
                layersList.Add(layer);

                return layer;
            }

            return layersList[layersCount - 1];
        }

        [CanBeNull]
        private T CreatePanel<T>() where T : Panel
        {
            // Instantiates the asset whose id AssetUtility maps to type T, and keeps the entity's
            // local transform when parenting it under PanelsTransform.
            string assetGuid = AssetUtility.GetAssetId<T>();
            var entity = ContentServiceProvider.Create<Entity>(assetGuid, false);
            var entityTrans = entity.transform;
            entityTrans.SetParent(PanelsTransform, false);

            var panel = entity.GetComponent<T>();
            var panelCanvas = panel.Canvas;
            // Both screen-space modes end up as ScreenSpaceCamera bound to Camera.main, so every
            // screen-space panel renders through the main camera; world-space canvases are left
            // unchanged.
            if (panelCanvas.renderMode == RenderMode.ScreenSpaceOverlay || panelCanvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                panelCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                panelCanvas.worldCamera = Camera.main;
            }

            return panel;
        }

        private UILayer GetLayer(Panel _panel, out int _index)
        {
            var layersList = LayersList;
            for (int i = layersList.Count - 1; i > -1; i--)
            {
                var layer = layersList[i];
                if (layer.Contains(_panel))
                {
                    _index = i;
                    return layer;
                }
            }

            _index = -1;
            return null;
        }

        /// <summary>
        /// Requires the panel to be in a layer. When its layer empties, the layer is removed, and
        /// the layer below is unlocked only if the removed one was the top. With layers [A, B],
        /// emptying B at index 1 leaves a count of 1, equal to the index, so A is unlocked.
        /// Emptying A at index 0 leaves a count of 1, not 0, so B keeps its state.
        /// </summary>
        private void PopPanel(Panel _panel)
        {
            int index;
            var layer = GetLayer(_panel, out index);

            var panelIndex = layer.GetIndexOf(_panel);
            layer.RemoveAt(panelIndex);

            int layerCount = layer.Count;
            if (layerCount == 0)
            {
                var layersList = LayersList;
                layersList.RemoveAt(index);
                int layersCount = layersList.Count;
                if (layersCount == index && layersCount > 0)
                {
                    var prevLayer = layersList[layersCount - 1];
                    prevLayer.SetLayerLockedStatus(false);
                }
            }

            UpdatePanelListSortingOrder();
        }

        /// <summary>
        /// A modal panel gets a layer of its own and locks the previous top layer before its layer
        /// is added above it. A non-modal panel joins the current top layer, which may itself be
        /// modal.
        /// </summary>
        private void PushPanel(Panel _panel, bool _asModal)
        {
            if (_asModal)
            {
                var layer = new UILayer();
                layer.Add(_panel);

                var layersList = LayersList;
                int layersCount = layersList.Count;
                if (layersCount > 0)
                {
                    var lastLayer = layersList[layersCount - 1];
                    lastLayer.SetLayerLockedStatus(true);
                }

                layersList.Add(layer);
            }
            else
            {
                var layer = GetTopLayer();
                layer.Add(_panel);
            }

            UpdatePanelListSortingOrder();
        }

        /// <summary>
        /// Checks layers from the top down, so when several layers hold a T, the most recently
        /// added layer wins; the choice within a layer is left to UILayer.TryGetPanel.
        /// </summary>
        private bool TryGetPanel<T>(out T _panel) where T : Panel
        {
            var layersList = LayersList;
            int layersCount = layersList.Count;
            if (layersCount <= 0)
            {
                _panel = null;
                return false;
            }

            for (int i = layersCount - 1; i >= 0; i--)
            {
                var layer = layersList[i];
                if (layer.TryGetPanel<T>(out _panel))
                {
                    return true;
                }
            }

            _panel = null;
            return false;
        }

        #endregion Methods
    }
}
