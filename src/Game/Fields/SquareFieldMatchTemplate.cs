using Framework.Types;
using Game.Chips;
using System;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Шаблон квадратного поля.
    /// Количество тригер состояний = 8.
    /// </summary>
    [CreateAssetMenu(fileName = "SquareFieldMatchTemplate", menuName = "Game/Fields/Square Field Match Template")]
    public sealed class SquareFieldMatchTemplate : ScriptableObject
    {
        /// <summary>
        /// Количество тригер состояний.
        /// </summary>
        public static readonly int TRIGGER_STATES_NUMBER = 8;

        #region Поля.
        /// <summary>
        /// Идентификатор.
        /// </summary>
        [SerializeField]
        private string m_id;
        /// <summary>
        /// Идентификатор цели.
        /// </summary>
        [SerializeField]
        private string m_targetChipId;

        /// <summary>
        /// Массив шаблонов.
        /// Инициализируется по запросу, т. е. при необходимости.
        /// </summary>
        [SerializeField]
        private OffsetCellTemplate[] m_offsetCellTemplateArray;

        /// <summary>
        /// Имеются ли шаблоны для каждого состояния?
        /// </summary>
        [SerializeField]
        private bool m_hasMirrorTemplates;
        #endregion

        #region Свойства.
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get { return m_id; } set { m_id = value; } }

        /// <summary>
        /// Идентификатор цели.
        /// </summary>
        public string TargetChipId { get { return m_targetChipId; } set { m_targetChipId = value; } }

        /// <summary>
        /// Индекс оснвного шаблона.
        /// </summary>
        public int DefaultIndex
        {
            // The template with no reflections, index 0.
            get { return StatesToIndex(false, false, false); }
        }

        /// <summary>
        /// Основной шаблон.
        /// </summary>
        public OffsetCellTemplate DefaultOffsetCellTemplate
        {
            get { return GetOffsetCellTemplate(DefaultIndex); }
        }

        /// <summary>
        /// Количество фишек содержащиеся в этом шаблоне.
        /// </summary>
        public int ChipCount
        {
            // Reading this creates the default template if it does not exist yet.
            get { return DefaultOffsetCellTemplate.ChipCount; }
        }

        /// <summary>
        /// Имеются ли шаблоны для каждого состояния?
        /// </summary>
        public bool HasMirrorTemplates
        {
            get { return m_hasMirrorTemplates; }
            set
            {
                // Mirrors are rebuilt or turned off before the flag is stored, so a failure leaves
                // the old flag in place.
                if (value) { RecalculateTemplates(); }
                else { DeactivateTemplates(); }

                m_hasMirrorTemplates = value;
            }
        }
        #endregion

        #region Функции.
        #region Статические функции.
        /// <summary>
        /// Преобразовать триггер-состояниия в целое число.
        /// </summary>
        private static int StatesToIndex(bool _diagHasRefl, bool _horiHasRefl, bool _vertHasRefl)
        {
            // Bit 0 is the diagonal, bit 1 horizontal, bit 2 vertical; for example, horizontal
            // plus vertical gives 2 + 4 = 6.
            int index = 0;
            if (_diagHasRefl) { index += 1; }
            if (_horiHasRefl) { index += 2; }
            if (_vertHasRefl) { index += 4; }

            return index;
        }

        /// <summary>
        /// Преобразовать целое число в триггер-состояниия.
        /// </summary>
        private static void IndexToStates(int _index, out bool _diagHasRefl, out bool _horiHasRefl, out bool _vertHasRefl)
        {
            // The mask keeps the index within 0..7, so larger values wrap; 9 becomes 1, diagonal
            // only.
            _index &= TRIGGER_STATES_NUMBER - 1;

            _diagHasRefl = (_index & 1) != 0;
            _horiHasRefl = (_index & 2) != 0;
            _vertHasRefl = (_index & 4) != 0;
        }
        #endregion

        #region Функции шаблона.
        /// <summary>
        /// Вернёт шаблон по триггер состоянию.
        /// </summary>
        /// <param name="_diagHasRefl">Диагональное отражение включено?</param>
        /// <param name="_horiHasRefl">Горизонтальное отражение включено?</param>
        /// <param name="_vertHasRefl">Вертикальное отражение включено?</param>
        /// <returns>Шаблона.</returns>
        public OffsetCellTemplate GetOffsetCellTemplate(bool _diagHasRefl, bool _horiHasRefl, bool _vertHasRefl)
        {
            int _index = StatesToIndex(_diagHasRefl, _horiHasRefl, _vertHasRefl);

            return GetOffsetCellTemplate(_index);
        }

        /// <summary>
        /// Вернёт шаблон по индексу.
        /// </summary>
        /// <param name="_index">Индекс.</param>
        /// <returns>Шаблона.</returns>
        public OffsetCellTemplate GetOffsetCellTemplate(int _index)
        {
            // Если массив пуст, инициализируем его.
            if (m_offsetCellTemplateArray == null) { m_offsetCellTemplateArray = new OffsetCellTemplate[TRIGGER_STATES_NUMBER]; }

            // Если шаблона по указанному индексу не существует, создаём новый шаблон.
            if (m_offsetCellTemplateArray[_index] == null) { m_offsetCellTemplateArray[_index] = new OffsetCellTemplate(_index == DefaultIndex); }

            // Возвращаем шаблон.
            return m_offsetCellTemplateArray[_index];
        }

        /// <summary>
        /// Отключает шаблоны.
        /// </summary>
        public void DeactivateTemplates()
        {
            int _defaultIndex = DefaultIndex;
            for (int index = 0; index < TRIGGER_STATES_NUMBER; index++)
            {
                // Пропускаем основной шаблон, т.к. он всегда активный.
                if (index == _defaultIndex) { continue; }

                OffsetCellTemplate _offsetCellTemplate = GetOffsetCellTemplate(index);
                _offsetCellTemplate.IsActive = false;
            }
        }

        /// <summary>
        /// Рассчитать дополнительные шаблоны и включить их.
        /// </summary>
        public void RecalculateTemplates()
        {
            int _defaultIndex = DefaultIndex;
            for (int index = 0; index < TRIGGER_STATES_NUMBER; index++)
            {
                // Пропускаем основной шаблон, т.к. он всегда активный.
                if (index == _defaultIndex) { continue; }

                // Активируем шаблон.
                OffsetCellTemplate _offsetCellTemplate = GetOffsetCellTemplate(index);
                _offsetCellTemplate.IsActive = true;

                // Копируем информацию для рассчета зеркального шаблона.
                _offsetCellTemplate.CopyCellInfoList(DefaultOffsetCellTemplate);

                bool _hasReflDraw = false;
                bool _hasReflHori = false;
                bool _hasReflVert = false;
                IndexToStates(index, out _hasReflDraw, out _hasReflHori, out _hasReflVert);

                // Reflections are applied in the order diagonal, horizontal, vertical; changing
                // the order can give a different shape when diagonal is combined with the others.
                if (_hasReflDraw) { _offsetCellTemplate.DoDiagReflection(); }
                if (_hasReflHori) { _offsetCellTemplate.DoHoriReflection(); }
                if (_hasReflVert) { _offsetCellTemplate.DoVertReflection(); }
            }

            DeactivateNonUniqueTemplates();
        }

        /// <summary>
        /// Отключить неуникальные шаблоны.
        /// </summary>
        private void DeactivateNonUniqueTemplates()
        {
            int _defaultIndex = DefaultIndex;
            for (int upIndex = 0; upIndex < TRIGGER_STATES_NUMBER; upIndex++)
            {
                // Пропускаем основной шаблон, т.к. он всегда активный.
                if (upIndex == _defaultIndex) { continue; }

                OffsetCellTemplate _upOffsetCellTemplate = GetOffsetCellTemplate(upIndex);
                // A variant is turned off when an earlier index holds an equal template, so the
                // lowest index of each distinct shape stays active; a symmetric shape ends up with
                // only the default active.
                for (int downIndex = upIndex - 1; downIndex >= 0; downIndex--)
                {
                    OffsetCellTemplate _downOffsetCellTemplate = GetOffsetCellTemplate(downIndex);
                    // Earlier templates are compared whether or not they are active, including
                    // ones already turned off.
                    if (_downOffsetCellTemplate.Equals(_upOffsetCellTemplate))
                    {
                        _upOffsetCellTemplate.IsActive = false;
                        break;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
