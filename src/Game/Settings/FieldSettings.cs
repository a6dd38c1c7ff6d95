using Framework;
using UnityEngine;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: поле.
  /// </summary>
  [CreateAssetMenu(fileName = "FieldSettings", menuName = "Game/Settings/Field Settings")]
  public sealed class FieldSettings : AScriptableObject
  {
		/// <summary>
		/// UpdateDelay is returned as configured and is not divided by AnimationSpeedRatio, so the
		/// delay stays fixed whatever the global animation speed.
		/// </summary>
		[SerializeField]
		GlobalSettings m_globalSettings;
    /// <summary>
    /// Задержка обновления поля.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f), Tooltip("Задержка обновления поля.")]
    float m_updateDelay = 0.1f;

    #region Properties

    /// <summary>
    /// Задержка обновления поля.
    /// </summary>
    public float UpdateDelay => m_updateDelay;
    #endregion
  }
}
