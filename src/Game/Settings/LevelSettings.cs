using Framework;
using UnityEngine;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: уровень.
  /// </summary>
  [CreateAssetMenu(fileName = "LevelSettings", menuName = "Game/Settings/Level Settings")]
  public sealed class LevelSettings : AScriptableObject
  {
    /// <summary>
    /// Коэффициент для вычисления смещения.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f), Tooltip("Коэффициент для вычисления смещения.")]
    float m_chipReplaceRatio0 = 0.5f;

    /// <summary>
    /// Коэффициент для вычисления нормали.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f), Tooltip("Коэффициент для вычисления нормали.")]
    float m_chipReplaceRatio1 = 0.25f;

    /// <summary>
    /// Скорость перемещения фишки при замене.
    /// </summary>
    [SerializeField, Range(5.0f, 15.0f), Tooltip("Скорость перемещения фишки при замене.")]
    float m_chipReplaceVelocity = 10.0f;

    /// <summary>
    /// Задержка при окончании игры.
    /// </summary>
    [SerializeField, Range(0.0f, 3.0f), Tooltip("Задержка при окончании игры.")]
    float m_gameOverDelayAfter = 1.0f;

    /// <summary>
    /// Задержка при окончании игры.
    /// </summary>
    [SerializeField, Range(0.0f, 3.0f), Tooltip("Задержка при окончании игры.")]
    float m_gameOverDelayBefore = 1.0f;

    /// <summary>
    /// Количество итераций анимации подведения итогов.
    /// </summary>
    [SerializeField, Range(1, 5)]
    int m_partyUpIterationCount = 3;

    /// <summary>
    /// Взрывать спец фишки на поле при победе.
    /// </summary>
    [SerializeField, Tooltip("Взрывать спец фишки на поле при победе.")]
    bool m_partyUpOnWin = true;

    /// <summary>
    /// Продолжительность анимации итерации подведения итогов.
    /// </summary>
    [SerializeField, Range(0.0f, 3.0f)]
    float m_scoreIterationDuration = 1.0f;

    #region Properties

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
    /// Задержка при окончании игры.
    /// </summary>
    public float GameOverDelayAfter => m_gameOverDelayAfter;

    /// <summary>
    /// Задержка при окончании игры.
    /// </summary>
    public float GameOverDelayBefore => m_gameOverDelayBefore;

    /// <summary>
    /// Количество итераций анимации подведения итогов.
    /// </summary>
    public int PartyUpIterationCount => m_partyUpIterationCount;

    /// <summary>
    /// Взрывать спец фишки на поле при победе.
    /// </summary>
    public bool PartyUpOnWin => m_partyUpOnWin;

    /// <summary>
    /// Продолжительность анимации итерации подведения итогов.
    /// </summary>
    public float ScoreIterationDuration => m_scoreIterationDuration;
    #endregion
  }
}
