using Framework;
using Game.Chips;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: фишка - коллектор.
  /// </summary>
  [CreateAssetMenu(fileName = "CollectorChipSettings", menuName = "Game/Settings/Collector Chip Settings")]
  public sealed class CollectorChipSettings: AScriptableObject
  {
		/// <summary>
		/// This reference must be assigned in the inspector. ActivationDuration and
		/// IterationDuration divide by its AnimationSpeedRatio and throw if it is missing.
		/// </summary>
		[SerializeField]
		GlobalSettings m_globalSettings;
    /// <summary>
    /// Продолжительность анимации активации.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_activationDuration = 0.4f;

    /// <summary>
    /// Коэффициент продолжительности анимации активации.
    /// </summary>
    [SerializeField, Range(0.5f, 2.0f)]
    float m_activationRatio = 1.25f;

    /// <summary>
    /// Продолжительность анимации одной итерации.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_iterationDuration = 0.4f;

    /// <summary>
    /// Коэффициент продолжительности анимации одной итерации.
    /// </summary>
    [SerializeField, Range(0.5f, 2.0f)]
    float m_iterationRatio = 0.75f;

    /// <summary>
    /// Коэффициент для вычисления смещения.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f), Tooltip("Коэффициент для вычисления смещения.")]
    float m_chipReplaceRatio0 = 0.4f;

    /// <summary>
    /// Коэффициент для вычисления нормали.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f), Tooltip("Коэффициент для вычисления нормали.")]
    float m_chipReplaceRatio1 = 0.1f;

    /// <summary>
    /// Скорость перемещения фишки при замене.
    /// </summary>
    [SerializeField, Range(1.0f, 10.0f), Tooltip("Скорость перемещения фишки при замене.")]
    float m_chipReplaceVelocity = 4.0f;

    /// <summary>
    /// Список подходящих идентификаторов фишек (которые можно заменить).
    /// </summary>
    [SerializeField, Tooltip("Список подходящих идентификаторов фишек (которые можно заменить).")]
    List<string> m_suitableChipAssetIdList = new();

    #region Properties

    /// <summary>
    /// Продолжительность анимации активации.
    /// </summary>
    public float ActivationDuration { get { return m_activationDuration / m_globalSettings.AnimationSpeedRatio; } }

    /// <summary>
    /// Коэффициент продолжительности анимации активации.
    /// </summary>
    public float ActivationRatio { get { return m_activationRatio; } }

    /// <summary>
    /// Продолжительность анимации одной итерации.
    /// </summary>
    public float IterationDuration { get { return m_iterationDuration / m_globalSettings.AnimationSpeedRatio; } }

    /// <summary>
    /// Коэффициент продолжительности анимации одной итерации.
    /// </summary>
    public float IterationRatio { get { return m_iterationRatio; } }

    /// <summary>
    /// Коэффициент для вычисления смещения.
    /// </summary>
    public float ChipReplaceRatio0 => m_chipReplaceRatio0;

    /// <summary>
    /// Коэффициент для вычисления нормали.
    /// </summary>
    public float ChipReplaceRatio1 => m_chipReplaceRatio1;

    /// <summary>
    /// Скорость перемещения фишки при замене.
    /// </summary>
    public float ChipReplaceVelocity => m_chipReplaceVelocity;

    /// <summary>
    /// Список подходящих идентификаторов фишек (которые можно заменить).
    /// </summary>
    public List<string> SuitableChipAssetIdList => m_suitableChipAssetIdList;
    #endregion
    /// <summary>
    /// Проверка на возможность использования для создания фишки.
    /// </summary>
    /// <param name="_chip">Фишка.</param>
    public bool IsSuitableChip(Chip _chip)
    {
      // A null _chip throws here, since AssetId is read without a check.
      string assetId = _chip.AssetId;
      // The property returns the serialized list itself, not a copy, so callers that add to it
      // change this asset for everyone holding it.
      List<string> suitableChipAssetIdList = SuitableChipAssetIdList;

      // List.Contains uses ordinal string equality, so IDs must match exactly, case included. An
      // empty list makes every chip unsuitable, and duplicate entries are harmless.
      bool result = suitableChipAssetIdList.Contains(assetId);

      return (result);
    }
  }
}
