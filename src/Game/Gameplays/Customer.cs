using Framework.Types;
using System;

using UnityEngine;

namespace Game.Gameplays
{
    /// <summary>
    /// Класс посетителя.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class Customer : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Идентификатор ассета объекта (Что хочет посетитель).")]
        private string m_targetAssetId;
        [SerializeField]
        [Tooltip("Лимит фишек (Нужно фишек посетителю).")]
        private int m_targetCount;
        [SerializeField]
        [Tooltip("Лимит фишек (Нужно фишек посетителю).")]
        private int m_targetLimit;
        /// <summary>
        /// Targets already sent but not yet received; IsHungry counts them so the visitor is not
        /// sent more than TargetLimit.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private int m_waitingForTargets;

        /// <summary>
        /// Событие, вызываемое при получении цели.
        /// </summary>
        public Action OnRecieve;
        /// <summary>
        /// Событие скрытия посетителя.
        /// </summary>
        public Action OnHide;

        /// <summary>
        /// Событие, вызываемое при завершении скрытия посетителя.
        /// </summary>
        public Action<Customer> OnCompleteCustomerHide; 

        #region Свойства.
        /// <summary>
        /// Идентификатор ассета объекта (Что хочет посетитель).
        /// </summary>
        public string TargetAssetId { get { return m_targetAssetId; } set { m_targetAssetId = value; } }

        /// <summary>
        /// Количество полученных целей.
        /// </summary>
        public int TargetCount { get { return m_targetCount; } set { m_targetCount = value; } }
        
        /// <summary>
        /// Лимит фишек (Нужно фишек посетителю).
        /// </summary>
        public int TargetLimit { get { return m_targetLimit; } set { m_targetLimit = value; } }

        /// <summary>
        /// Ждёт получения целей.
        /// </summary>
        public int WaitingForTargets { get { return m_waitingForTargets; } set { m_waitingForTargets = value; } }

        /// <summary>
        /// Посетителю надо еще цель?
        /// </summary>
        public bool IsHungry { get { return TargetLimit > TargetCount + WaitingForTargets; } }

        /// <summary>
        /// Посетителю надо еще цель?
        /// </summary>
        public bool IsHungryNow { get { return TargetLimit > TargetCount; } }

        #endregion

        #region Unity Events Handler.
        private void OnValidate()
        {
            // The limit is clamped first so the count can then be held within 0..TargetLimit.
            TargetLimit = Mathf.Clamp(TargetLimit, CustomersGameplayUtility.CUSTOMER_TARGET_LIMIT_VALUE_MIN, CustomersGameplayUtility.CUSTOMER_TARGET_LIMIT_VALUE_MAX);

            TargetCount = Mathf.Clamp(TargetCount, 0, TargetLimit);
        }

        private void Reset()
        {
            TargetAssetId = "Prefabs/Chips/BlueSimpleChip";
            TargetCount = 0;
            TargetLimit = CustomersGameplayUtility.CUSTOMER_TARGET_LIMIT_VALUE_MIN;
        }
        #endregion

        /// <summary>
        /// Возвращает флаг, приемлема ли сущность для посетителя.
        /// </summary>
        /// <param name="_entity">Сущность.</param>
        /// <returns>Возвращает флаг, приемлема ли сущность для посетителя.</returns>
        public bool IsAcceptable(Entity _entity)
        {
            // An exact asset id always matches; otherwise a coloured chip matches when its colour
            // name occurs anywhere in TargetAssetId.
            if(TargetAssetId == _entity.AssetId) { return true; }

            if (_entity is Game.Chips.Chip)
            {
                Game.Chips.Chip _entityAsChip = _entity as Game.Chips.Chip;
                EColor _entityAsChipColor = _entityAsChip.Color;

                // The search is case-sensitive. For example, a Blue chip matches the id
                // "Prefabs/Chips/BlueSimpleChip", while a colourless chip never matches this way.
                if (_entityAsChipColor != EColor.None && TargetAssetId.IndexOf(_entityAsChipColor.ToString()) >= 0) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Вызываем событие, уведомляющее всех подписчиков о завершении скрытия посетителя.
        /// </summary>
        public void OnCompleteHide() { if (OnCompleteCustomerHide != null) { OnCompleteCustomerHide(this); } }
    }
}
