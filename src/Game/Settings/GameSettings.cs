using Game.Editions;
using UnityEngine;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: игра.
  /// </summary>
  [CreateAssetMenu(fileName = "GameSettings", menuName = "Game/Settings/Game Settings")]
  public sealed class GameSettings : AScriptableObject
  {
		/// <summary>
		/// This must be assigned, because every duration property below divides by its
		/// AnimationSpeedRatio and throws if it is null. The ratio's range of 0.1 to 3.0 keeps the
		/// division finite. For example, 1.0 s at ratio 2.0 gives 0.5 s, and at ratio 0.5 gives 2.0
		/// s.
		/// </summary>
		[SerializeField]
		GlobalSettings m_globalSettings;
		/// <summary>
		/// Exposed through the ChipSettings property. Its durations are not scaled by
		/// AnimationSpeedRatio, unlike the ones in this class.
		/// </summary>
		[SerializeField]
		ChipSettings m_chipSettings;
  [Header("Chips")]
    /// <summary>
    /// Продолжительность анимации создания фишки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipCreateDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации уничтожения фишки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipDestroyDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации создания поля.
    /// </summary>
    [Header("Field")]
    [SerializeField, Range(0.1f, 1.0f)]
    float m_animationFieldCreateDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации удара фишки.
    /// </summary>
    [SerializeField, Range(0.1f, 1.0f)]
    float m_animationChipImpactDuration = 1.0f;

    /// <summary>
    /// Коэффициент сжатия пру ударе фишки.
    /// </summary>
    [SerializeField, Range(0.1f, 0.5f)]
    float m_animationChipImpactSqueezeRatio = 0.3f;

    /// <summary>
    /// Коэффициент смещения при ударе фишки.
    /// </summary>
    [SerializeField, Range(0.1f, 0.5f)]
    float m_animationChipImpactBumbRatio = 0.15f;

    /// <summary>
    /// An empty header only adds visual separation in the inspector, marking the end of the Field
    /// group.
    /// </summary>
    [Header("")]
    /// <summary>
    /// Продолжительность анимации перемещения фишки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipMoveDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации замены фишки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipReplaceDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации столкновения фишки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipsCollideDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации комбинации фишек.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipsCombineDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации обмена фишек.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationChipsSwapDuration = 1.0f;


    /// <summary>
    /// The substrate durations are also divided by AnimationSpeedRatio when read.
    /// </summary>
    [Header("Substrates")]
    /// <summary>
    /// Продолжительность анимации создания подложки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationSubstrateCreateDuration = 1.0f;

    /// <summary>
    /// Продолжительность анимации уничтожения подложки.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    float m_animationSubstrateDestroyDuration = 1.0f;

    /// <summary>
    /// LevelExtraBombDelay, together with the squeeze and bump ratios, is returned unscaled.
    /// </summary>
    [Header("Level")]
    [SerializeField, Range(0.1f, 1.0f)]
    float m_levelExtraBombDelay = 0.2f;
    #region Properties

    /// <summary>
    /// Продолжительность анимации создания фишки.
    /// </summary>
    public float AnimationChipCreateDuration => m_animationChipCreateDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации уничтожения фишки.
    /// </summary>
    public float AnimationChipDestroyDuration => m_animationChipDestroyDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации удара фишки.
    /// </summary>
    public float AnimationChipImpactDuration => m_animationChipImpactDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Коэффициент сжатия пру ударе фишки.
    /// </summary>
    public float AnimationChipImpactSqueezeRatio  => m_animationChipImpactSqueezeRatio;

    /// <summary>
    /// Коэффициент смещения при ударе фишки.
    /// </summary>
    public float AnimationChipImpactBumbRatio => m_animationChipImpactBumbRatio;

    /// <summary>
    /// Продолжительность анимации перемещения фишки.
    /// </summary>
    public float AnimationChipMoveDuration => m_animationChipMoveDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации замены фишки.
    /// </summary>
    public float AnimationChipReplaceDuration => m_animationChipReplaceDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации столкновения фишки.
    /// </summary>
    public float AnimationChipsCollideDuration => m_animationChipsCollideDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации комбинации фишек.
    /// </summary>
    public float AnimationChipsCombineDuration => m_animationChipsCombineDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации обмена фишек.
    /// </summary>
    public float AnimationChipsSwapDuration => m_animationChipsSwapDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации создания поля.
    /// </summary>
    public float AnimationFieldCreateDuration => m_animationFieldCreateDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации создания подложки.
    /// </summary>
    public float AnimationSubstrateCreateDuration => m_animationSubstrateCreateDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Продолжительность анимации уничтожения подложки.
    /// </summary>
    public float AnimationSubstrateDestroyDuration => m_animationSubstrateDestroyDuration / m_globalSettings.AnimationSpeedRatio;

    /// <summary>
    /// Returns false whenever no edition data is available, so the rate-app panel is off by
    /// default.
    /// </summary>
    public bool RateAppPanel => Edition.HasData ? Edition.Data.IsUsingAppRate : false;

    public ChipSettings ChipSettings => m_chipSettings;

    public float LevelExtraBombDelay => m_levelExtraBombDelay;
    #endregion
  }
}
