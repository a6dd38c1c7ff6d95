using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Список шаблонов квадратного поля.
    /// </summary>
    [CreateAssetMenu(fileName = "SquareFieldMatchTemplateList", menuName = "Game/Fields/Square Field Match Template List")]
    public sealed class SquareFieldMatchTemplateList : ScriptableObject, IEnumerable<SquareFieldMatchTemplate>
    {
        #region Поля.
        [SerializeField]
        [Tooltip("Список объектов SquareFieldMatchTemplate.")]
        private List<SquareFieldMatchTemplate> m_list;
        #endregion

        #region Свойства.
        public List<SquareFieldMatchTemplate> TemplateList
        {
            get
            {
                // The serialized list can be null on a new asset; it is created on first access so
                // callers never receive null.
                if (m_list == null) { m_list = new List<SquareFieldMatchTemplate>(); }

                return m_list;
            }
        }

        public int Count { get { return TemplateList.Count; } }

        /// <summary>
        /// Indexing throws for an index out of range, as List does.
        /// </summary>
        public SquareFieldMatchTemplate this[int _index] { get { return TemplateList[_index]; } set { TemplateList[_index] = value; } }
        #endregion

        #region Функции.
        #region Функции списка.
        /// <summary>
        /// Добавляет объект в конец списка SquareFieldMatchTemplate.
        /// </summary>
        /// <param name="_info">Объект SquareFieldMatchTemplate, который нужно добавить в конец списка. Значение может быть равно null для ссылочных типов.</param>
        public void Add(SquareFieldMatchTemplate _info) { TemplateList.Add(_info); }

        /// <summary>
        /// Определяет, содержится ли элемент в списке.
        /// </summary>
        /// <param name="_assetInfo">Объект SquareFieldMatchTemplate, который необходимо найти в списке. Значение может быть равно null для ссылочных типов.</param>
        public bool Contains(SquareFieldMatchTemplate _assetInfo) { return TemplateList.Contains(_assetInfo); }

        /// <summary>
        /// Производит поиск элемента, совпадающего с условиями указанного предиката, и возвращает первое найденное 
        /// вхождение внутри всего списка SquareFieldMatchTemplate.
        /// </summary>
        /// <param name="_id">Сообщение.</param>
        /// <returns>Первый элемент, который удовлетворяет условиям, определенным указанным предикатом; 
        /// в противном случае — null, если такой элемент не найден.</returns>
        public SquareFieldMatchTemplate Find(string _id)
        {
            // Returns the first template whose Id is equal by ordinal string comparison, or null;
            // null entries in the list would throw here.
            return TemplateList.Find(item => item.Id == _id);
        }

        /// <summary>
        /// Удаляет первое вхождение указанного объекта из списка SquareFieldMatchTemplate.
        /// </summary>
        /// <param name="_info">Объект SquareFieldMatchTemplate, который требуется удалить из списка. Значение может быть равно null для ссылочных типов.</param>
        public bool Remove(SquareFieldMatchTemplate _info) { return TemplateList.Remove(_info); }
        #endregion

        #region Функции итератора (IEnumerable).
        /// <summary>
        /// Enumerates the live list, so changing the list while iterating throws.
        /// </summary>
        public IEnumerator<SquareFieldMatchTemplate> GetEnumerator() { return TemplateList.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion
        #endregion
    }
}
