namespace Game.Panels
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Слой UI.
    /// </summary>
    [System.Serializable]
    public sealed class UILayer
    {
        #region Fields inspector

        /// <summary>
        /// Список панелей.
        /// </summary>
        [SerializeField]
        private List<Panel> m_panelsList;

        #endregion

        /// <summary>
        /// Слой пуст?
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }

        /// <summary>
        /// Количество записей слоя.
        /// </summary>
        public int Count
        {
            get
            {
                return PanelsList.Count;
            }
        }

        /// <summary>
        /// Список панелей.
        /// </summary>
        private List<Panel> PanelsList
        {
            get
            {
                if (m_panelsList == null)
                {
                    m_panelsList = new List<Panel>();
                }

                return m_panelsList;
            }
        }

        /// <summary>
        /// Вернуть панель.
        /// </summary>
        /// <param name="_index">The index.</param>
        /// <returns>Панель.</returns>
        public Panel GetPanel(int _index)
        {
            var panelsList = PanelsList;
            var panelsCount = panelsList.Count;
            if (panelsCount < 1 || _index < 0 || _index >= panelsCount)
            {
                return null;
            }

            return panelsList[_index];
        }

        /// <summary>
        /// Попытаться вернуть активную панель.
        /// </summary>
        /// <typeparam name="T">Тип панели.</typeparam>
        /// <param name="_panel">>Найденная панель.</param>
        /// <returns>Panel is found?</returns>
        public bool TryGetPanel<T>(out T _panel) where T : Panel
        {
            var panelsList = PanelsList;

            // Searches from the top, so the most recently added panel of the type wins.
            for (var i = panelsList.Count - 1; i > -1; i--)
            {
                var panel = panelsList[i];

                if (panel is T)
                {
                    _panel = panel as T;
                    return true;
                }
            }

            _panel = null;
            return false;
        }

        /// <summary>
        /// Обновить порядок панелей в списке.
        /// </summary>
        /// <param name="_baseValue">Базовое значение.</param>
        public void UpdatePanelListSortingOrder(int _baseValue)
        {
            var panelsList = PanelsList;
            for (var i = 0; i < panelsList.Count; i++)
            {
                var panel = panelsList[i];
                var panelCanvas = panel.Canvas;
                // Sorting order is base plus list position, so later panels draw above earlier
                // ones; with base 100, the third panel gets 102.
                panelCanvas.sortingOrder = i + _baseValue;
            }
        }

        /// <summary>
        /// Удалить запись по индексу.
        /// </summary>
        /// <param name="_index">The index.</param>
        public void RemoveAt(int _index)
        {
            var panelsList = PanelsList;

            // Out-of-range indexes are ignored rather than throwing.
            if (_index > -1 && _index < panelsList.Count)
            {
                panelsList.RemoveAt(_index);
            }
        }

        /// <summary>
        /// Добавить панель в список.
        /// </summary>
        /// <param name="_panel">Объекта класса <see cref="Panel"/>.</param>
        public void Add(Panel _panel)
        {
            // Duplicates are not checked; the same panel can be added twice and get two sorting
            // slots.
            PanelsList.Add(_panel);
        }

        /// <summary>
        /// Вернуть индекс панели.
        /// </summary>
        /// <param name="_panel">The panel.</param>
        /// <returns>Индекс панели.</returns>
        public int GetIndexOf(Panel _panel)
        {
            return PanelsList.IndexOf(_panel);
        }

        /// <summary>
        /// Contains the specified panel.
        /// </summary>
        /// <param name="_panel">The panel.</param>
        /// <returns>Containes flag.</returns>
        public bool Contains(Panel _panel)
        {
            return PanelsList.Contains(_panel);
        }

        /// <summary>
        /// Установить флаг блокировки верхней панели.
        /// </summary>
        /// <param name="_isLocked">Is locked flag.</param>
        public void SetTopPanelLockedStatus(bool _isLocked)
        {
            var panelsList = PanelsList;

            // An empty layer gives index -1, and nothing is locked.
            var index = panelsList.Count - 1;
            if (index < 0)
            {
                return;
            }

            var panel = panelsList[index];
            panel.IsLocked = _isLocked;
        }

        /// <summary>
        /// Установить флаг блокировки панели.
        /// </summary>
        /// <param name="_index">The index.</param>
        /// <param name="_isLocked">Is locked flag.</param>
        public void SetPanelLockedStatus(int _index, bool _isLocked)
        {
            var panelsList = PanelsList;
            if (_index > -1 && _index < panelsList.Count)
            {
                var panel = panelsList[_index];
                panel.IsLocked = _isLocked;
            }
        }

        /// <summary>
        /// Set all panels of layer locket flag to specified status.
        /// </summary>
        /// <param name="_isLocked">Is locked flag.</param>
        public void SetLayerLockedStatus(bool _isLocked)
        {
            var panelsList = PanelsList;
            var panelCount = panelsList.Count;

            for (int i = panelCount - 1; i > -1; i--)
            {
                var reaction = panelsList[i];
                reaction.IsLocked = _isLocked;
            }
        }
    }
}
