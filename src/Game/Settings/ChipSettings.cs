/*
 * Holds fourteen chip animation durations as a Unity asset and keeps each one inside its own
 * bounds. Every duration has a DEFAULT, MIN and MAX constant. The DEFAULT seeds the serialized
 * field, and a public property with a private setter exposes it. OnValidate clamps each value to
 * its MIN and MAX and writes it back through that setter. Getters return the stored value
 * unchanged, with no speed ratio applied, so callers see exactly what the asset holds.
 */
using Framework;
using UnityEngine;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: фишка.
  /// </summary>
  [CreateAssetMenu(fileName = "ChipSettings", menuName = "Game/Settings/Chip Settings")]
  public sealed class ChipSettings : ScriptableObject
  {
    /// <summary>
    /// Each duration uses a triple of constants. The DEFAULT is only the field initializer, so
    /// changing it affects newly created or reset assets, while existing assets keep their
    /// serialized value. MIN and MAX are read only by OnValidate.
    /// </summary>
    const float CHIP_BLAST_DURATION_DEFAULT = 0.5f;
    const float CHIP_BLAST_DURATION_MIN = 0.0f;
    const float CHIP_BLAST_DURATION_MAX = 2.0f;

    /// <summary>
    /// Collision source bounds. An Inspector value of 2.5 becomes 2.0 after validation, and -0.1
    /// becomes 0.0.
    /// </summary>
    const float CHIP_COLLIDE_SOURCE_DURATION_DEFAULT = 0.5f;
    const float CHIP_COLLIDE_SOURCE_DURATION_MIN = 0.0f;
    const float CHIP_COLLIDE_SOURCE_DURATION_MAX = 2.0f;

    /// <summary>
    /// Collision target bounds are kept apart from the source triple, so either side's clamp can
    /// change without touching the other.
    /// </summary>
    const float CHIP_COLLIDE_TARGET_DURATION_DEFAULT = 0.5f;
    const float CHIP_COLLIDE_TARGET_DURATION_MIN = 0.0f;
    const float CHIP_COLLIDE_TARGET_DURATION_MAX = 2.0f;

    /// <summary>
    /// Fill bounds; because MIN is 0, a zero duration passes validation unchanged.
    /// </summary>
    const float CHIP_FILL_DURATION_DEFAULT = 0.5f;
    const float CHIP_FILL_DURATION_MIN = 0.0f;
    const float CHIP_FILL_DURATION_MAX = 2.0f;

    /// <summary>
    /// These bounds feed m_chipGenerationDuration, exposed as ChipGenerateDuration; its default of
    /// 0.2 is the only one below 0.4.
    /// </summary>
    const float CHIP_GENERATE_DURATION_DEFAULT = 0.2f;
    const float CHIP_GENERATE_DURATION_MIN = 0.0f;
    const float CHIP_GENERATE_DURATION_MAX = 2.0f;

    /// <summary>
    /// Match bounds; MIN is 0.0 and MAX is 2.0 in all fourteen triples, so only the DEFAULT differs
    /// between them.
    /// </summary>
    const float CHIP_MATCH_DURATION_DEFAULT = 0.5f;
    const float CHIP_MATCH_DURATION_MIN = 0.0f;
    const float CHIP_MATCH_DURATION_MAX = 2.0f;

    /// <summary>
    /// Teleport-slot move bounds; its default of 0.4 is shared with both conveyor moves and the
    /// solution duration.
    /// </summary>
    const float CHIP_MOVE_BY_TELEPORT_SLOT_DURATION_DEFAULT = 0.4f;
    const float CHIP_MOVE_BY_TELEPORT_SLOT_DURATION_MIN = 0.0f;
    const float CHIP_MOVE_BY_TELEPORT_SLOT_DURATION_MAX = 2.0f;

    /// <summary>
    /// Conveyor slot 0 and slot 1 each have their own triple even though the values match, so each
    /// field is clamped independently.
    /// </summary>
    const float CHIP_MOVE_BY_CONVEYOR_SLOT_0_DURATION_DEFAULT = 0.4f;
    const float CHIP_MOVE_BY_CONVEYOR_SLOT_0_DURATION_MIN = 0.0f;
    const float CHIP_MOVE_BY_CONVEYOR_SLOT_0_DURATION_MAX = 2.0f;

    const float CHIP_MOVE_BY_CONVEYOR_SLOT_1_DURATION_DEFAULT = 0.4f;
    const float CHIP_MOVE_BY_CONVEYOR_SLOT_1_DURATION_MIN = 0.0f;
    const float CHIP_MOVE_BY_CONVEYOR_SLOT_1_DURATION_MAX = 2.0f;

    const float CHIP_SOLUTION_DURATION_DEFAULT = 0.4f;
    const float CHIP_SOLUTION_DURATION_MIN = 0.0f;
    const float CHIP_SOLUTION_DURATION_MAX = 2.0f;

    /// <summary>
    /// The magnet-chip swap triples are separate from the plain swap triples; in both pairs the
    /// source default is 0.5 and the target default is 0.4.
    /// </summary>
    const float CHIP_SWAP_SOURCE_BY_MAGNET_CHIP_DURATION_DEFAULT = 0.5f;
    const float CHIP_SWAP_SOURCE_BY_MAGNET_CHIP_DURATION_MIN = 0.0f;
    const float CHIP_SWAP_SOURCE_BY_MAGNET_CHIP_DURATION_MAX = 2.0f;

    /// <summary>
    /// Plain swap source bounds, applied to the field read by ChipSwapSourceDuration.
    /// </summary>
    const float CHIP_SWAP_SOURCE_DURATION_DEFAULT = 0.5f;
    const float CHIP_SWAP_SOURCE_DURATION_MIN = 0.0f;
    const float CHIP_SWAP_SOURCE_DURATION_MAX = 2.0f;

    const float CHIP_SWAP_TARGET_BY_MAGNET_CHIP_DURATION_DEFAULT = 0.4f;
    const float CHIP_SWAP_TARGET_BY_MAGNET_CHIP_DURATION_MIN = 0.0f;
    const float CHIP_SWAP_TARGET_BY_MAGNET_CHIP_DURATION_MAX = 2.0f;

    /// <summary>
    /// Plain swap target bounds; this is the last triple and is clamped last in OnValidate.
    /// </summary>
    const float CHIP_SWAP_TARGET_DURATION_DEFAULT = 0.4f;
    const float CHIP_SWAP_TARGET_DURATION_MIN = 0.0f;
    const float CHIP_SWAP_TARGET_DURATION_MAX = 2.0f;

    /// <summary>
    /// Продолжительность анимации взрыва фишки.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации взрыва фишки.")]
    float m_chipBlastDuration = CHIP_BLAST_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации столкновения фишки - источника.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации столкновения фишки - источника.")]
    float m_chipCollideSourceDuration = CHIP_COLLIDE_SOURCE_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации столкновения фишки - цели.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации столкновения фишки - цели.")]
    float m_chipCollideTargetDuration = CHIP_COLLIDE_TARGET_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации генерации фишки при заполнении поля.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации генерации фишки при заполнении поля.")]
    float m_chipFillDuration = CHIP_FILL_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации генерации фишки.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации генерации фишки.")]
    float m_chipGenerationDuration = CHIP_GENERATE_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации матча фишки.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации матча фишки.")]
    float m_chipMatchDuration = CHIP_MATCH_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации перемещения фишки посредством TeleportSlot.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации перемещения фишки посредством TeleportSlot.")]
    float m_chipMoveByTeleportSlotDuration = CHIP_MOVE_BY_TELEPORT_SLOT_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации перемещения фишки посредством ConveyorSlot.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации перемещения фишки посредством ConveyorSlot.")]
    float m_chipMoveByConveyorSlot0Duration = CHIP_MOVE_BY_CONVEYOR_SLOT_0_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации перемещения фишки посредством ConveyorSlot.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации перемещения фишки посредством ConveyorSlot.")]
    float m_chipMoveByConveyorSlot1Duration = CHIP_MOVE_BY_CONVEYOR_SLOT_1_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации решения.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации решения.")]
    float m_chipSolutionDuration = CHIP_SOLUTION_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации обмена фишки - источника посредством MagnetChip.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации обмена фишки - источника посредством MagnetChip.")]
    float m_chipSwapSourceByMagnetChipDuration = CHIP_SWAP_SOURCE_BY_MAGNET_CHIP_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации обмена фишки - источника.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации обмена фишки - источника.")]
    float m_chipSwapSourceDuration = CHIP_SWAP_SOURCE_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации обмена фишки - цели посредством MagnetChip.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации обмена фишки - цели посредством MagnetChip.")]
    float m_chipSwapTargetByMagnetChipDuration = CHIP_SWAP_TARGET_BY_MAGNET_CHIP_DURATION_DEFAULT;

    /// <summary>
    /// Продолжительность анимации обмена фишки - цели.
    /// </summary>
    [SerializeField, Tooltip("Продолжительность анимации обмена фишки - цели.")]
    float m_chipSwapTargetDuration = CHIP_SWAP_TARGET_DURATION_DEFAULT;

    #region Properties

    /// <summary>
    /// Продолжительность анимации взрыва фишки.
    /// </summary>
    public float ChipBlastDuration
    {
      // Reads the serialized field directly. No division by a global speed ratio happens here,
      // unlike the GameSettings durations.
      get { return m_chipBlastDuration; }
      // This private setter is used only by OnValidate, so outside code can read the duration but
      // cannot change it.
      private set { m_chipBlastDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации столкновения фишки - источника.
    /// </summary>
    public float ChipCollideSourceDuration
    {
      get { return m_chipCollideSourceDuration; }
      private set { m_chipCollideSourceDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации столкновения фишки - цели.
    /// </summary>
    public float ChipCollideTargetDuration
    {
      get { return m_chipCollideTargetDuration; }
      private set { m_chipCollideTargetDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации генерации фишки при заполнении поля.
    /// </summary>
    public float ChipFillDuration
    {
      get { return m_chipFillDuration; }
      private set { m_chipFillDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации генерации фишки.
    /// </summary>
    public float ChipGenerateDuration
    {
      // The property name differs from the field: ChipGenerateDuration reads and writes
      // m_chipGenerationDuration.
      get { return m_chipGenerationDuration; }
      private set { m_chipGenerationDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации матча фишки.
    /// </summary>
    public float ChipMatchDuration
    {
      get { return m_chipMatchDuration; }
      private set { m_chipMatchDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации перемещения фишки посредством TeleportSlot.
    /// </summary>
    public float ChipMoveByTeleportSlotDuration
    {
      get { return m_chipMoveByTeleportSlotDuration; }
      private set { m_chipMoveByTeleportSlotDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации перемещения фишки посредством ConveyorSlot.
    /// </summary>
    public float ChipMoveByConveyorSlot0Duration
    {
      get { return m_chipMoveByConveyorSlot0Duration; }
      private set { m_chipMoveByConveyorSlot0Duration = value; }
    }

    /// <summary>
    /// Продолжительность анимации перемещения фишки посредством ConveyorSlot.
    /// </summary>
    public float ChipMoveByConveyorSlot1Duration
    {
      get { return m_chipMoveByConveyorSlot1Duration; }
      private set { m_chipMoveByConveyorSlot1Duration = value; }
    }

    /// <summary>
    /// Продолжительность анимации решения.
    /// </summary>
    public float ChipSolutionDuration
    {
      get { return m_chipSolutionDuration; }
      private set { m_chipSolutionDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации обмена фишки - источника посредством MagnetChip.
    /// </summary>
    public float ChipSwapSourceByMagnetChipDuration
    {
      get { return m_chipSwapSourceByMagnetChipDuration; }
      private set { m_chipSwapSourceByMagnetChipDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации обмена фишки - источника.
    /// </summary>
    public float ChipSwapSourceDuration
    {
      get { return m_chipSwapSourceDuration; }
      private set { m_chipSwapSourceDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации обмена фишки - цели посредством MagnetChip.
    /// </summary>
    public float ChipSwapTargetByMagnetChipDuration
    {
      get { return m_chipSwapTargetByMagnetChipDuration; }
      private set { m_chipSwapTargetByMagnetChipDuration = value; }
    }

    /// <summary>
    /// Продолжительность анимации обмена фишки - цели.
    /// </summary>
    public float ChipSwapTargetDuration
    {
      get { return m_chipSwapTargetDuration; }
      private set { m_chipSwapTargetDuration = value; }
    }
    #endregion
    /// <summary>
    /// Unity calls OnValidate in the editor when the asset loads or a value changes in the
    /// Inspector. Each line reads a property, clamps it with Mathf.Clamp and writes it back, so
    /// stored values stay within MIN..MAX. Nothing re-clamps the values at runtime in a player
    /// build.
    /// </summary>
    void OnValidate()
    {
      // Example: a blast duration of 3.0 typed into the Inspector is stored as 2.0, while 1.2
      // stays 1.2.
      ChipBlastDuration = Mathf.Clamp(ChipBlastDuration, CHIP_BLAST_DURATION_MIN, CHIP_BLAST_DURATION_MAX);
      ChipCollideSourceDuration = Mathf.Clamp(ChipCollideSourceDuration, CHIP_COLLIDE_SOURCE_DURATION_MIN, CHIP_COLLIDE_SOURCE_DURATION_MAX);
      ChipCollideTargetDuration = Mathf.Clamp(ChipCollideTargetDuration, CHIP_COLLIDE_TARGET_DURATION_MIN, CHIP_COLLIDE_TARGET_DURATION_MAX);
      ChipFillDuration = Mathf.Clamp(ChipFillDuration, CHIP_FILL_DURATION_MIN, CHIP_FILL_DURATION_MAX);
      ChipGenerateDuration = Mathf.Clamp(ChipGenerateDuration, CHIP_GENERATE_DURATION_MIN, CHIP_GENERATE_DURATION_MAX);
      ChipMatchDuration = Mathf.Clamp(ChipMatchDuration, CHIP_MATCH_DURATION_MIN, CHIP_MATCH_DURATION_MAX);
      ChipMoveByTeleportSlotDuration = Mathf.Clamp(ChipMoveByTeleportSlotDuration, CHIP_MOVE_BY_TELEPORT_SLOT_DURATION_MIN, CHIP_MOVE_BY_TELEPORT_SLOT_DURATION_MAX);
      // Each conveyor slot is clamped against its own constants, so changing slot 0's MAX has no
      // effect on slot 1.
      ChipMoveByConveyorSlot0Duration = Mathf.Clamp(ChipMoveByConveyorSlot0Duration, CHIP_MOVE_BY_CONVEYOR_SLOT_0_DURATION_MIN, CHIP_MOVE_BY_CONVEYOR_SLOT_0_DURATION_MAX);
      ChipMoveByConveyorSlot1Duration = Mathf.Clamp(ChipMoveByConveyorSlot1Duration, CHIP_MOVE_BY_CONVEYOR_SLOT_1_DURATION_MIN, CHIP_MOVE_BY_CONVEYOR_SLOT_1_DURATION_MAX);
      ChipSolutionDuration = Mathf.Clamp(ChipSolutionDuration, CHIP_SOLUTION_DURATION_MIN, CHIP_SOLUTION_DURATION_MAX);
      ChipSwapSourceByMagnetChipDuration = Mathf.Clamp(ChipSwapSourceByMagnetChipDuration, CHIP_SWAP_SOURCE_BY_MAGNET_CHIP_DURATION_MIN, CHIP_SWAP_SOURCE_BY_MAGNET_CHIP_DURATION_MAX);
      ChipSwapSourceDuration = Mathf.Clamp(ChipSwapSourceDuration, CHIP_SWAP_SOURCE_DURATION_MIN, CHIP_SWAP_SOURCE_DURATION_MAX);
      ChipSwapTargetByMagnetChipDuration = Mathf.Clamp(ChipSwapTargetByMagnetChipDuration, CHIP_SWAP_TARGET_BY_MAGNET_CHIP_DURATION_MIN, CHIP_SWAP_TARGET_BY_MAGNET_CHIP_DURATION_MAX);
      // The order of these clamps does not matter, since each one touches only its own field and
      // constants.
      ChipSwapTargetDuration = Mathf.Clamp(ChipSwapTargetDuration, CHIP_SWAP_TARGET_DURATION_MIN, CHIP_SWAP_TARGET_DURATION_MAX);
    }
  }
}
