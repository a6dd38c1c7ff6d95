/*
 * Tuning asset for the spray chip. It holds an activation duration and ratio, two replacement
 * coefficients, a replacement duration and a whitelist of chip asset ids that may be replaced.
 * Inspector ranges bound each number. ActivationDuration is the only value scaled at read time,
 * through the linked GlobalSettings. IsSuitableChip checks a chip against the whitelist.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Chips;

namespace Game.Settings {
					[CreateAssetMenu(fileName = "SprayChipSettings", menuName = "Game/Settings/Spray Chip Settings")]
					public sealed class SprayChipSettings : AScriptableObject {
							[SerializeField]
							private GlobalSettings m_globalSettings;

							[Range(0.00f, 1.00f)]
							[SerializeField]
							private float m_activationDuration = 0.40f;

							[Range(0.50f, 2.00f)]
							[SerializeField]
							private float m_activationRatio = 1.25f;

							[Range(0.00f, 1.00f)]
							[Tooltip("Коэффициент для вычисления смещения.")]
							[SerializeField]
							private float m_chipReplaceRatio0 = 0.40f;

							[Range(0.00f, 1.00f)]
							[Tooltip("Коэффициент для вычисления нормали.")]
							[SerializeField]
							private float m_chipReplaceRatio1 = 0.10f;

							[Range(0.01f, 10.00f)]
							[Tooltip("Скорость перемещения фишки при замене.")]
							[SerializeField]
							private float _chipReplaceDuration = 4.00f;

							[Tooltip("Список подходящих идентификаторов фишек (которые можно заменить).")]
							[SerializeField]
							private List<string> m_suitableChipAssetIdList = new List<string>();

							public float ChipReplaceDuration {
									get {
											return _chipReplaceDuration;
									}
							}

							/// <summary>
							/// Divides the stored value by the global animation speed ratio, so a
							/// ratio of 2 turns 0.40 into 0.20. m_globalSettings must be assigned,
							/// and a ratio of zero would yield infinity.
							/// </summary>
							public float ActivationDuration {
									get {
											return m_activationDuration / m_globalSettings.AnimationSpeedRatio;
									}
							}

							public float ActivationRatio {
									get {
											return m_activationRatio;
									}
							}

							public float ChipReplaceRatio0 {
									get {
											return m_chipReplaceRatio0;
									}
							}

							public float ChipReplaceRatio1 {
									get {
											return m_chipReplaceRatio1;
									}
							}

							/// <summary>
							/// Returns the asset's own list, so changes a caller makes alter the
							/// asset's data.
							/// </summary>
							public List<string> SuitableChipAssetIdList {
									get {
											return m_suitableChipAssetIdList;
									}
							}

							/// <summary>
							/// Compares the chip's asset id with string equality, which is exact
							/// and case-sensitive. An empty list accepts no chip, and _chip must
							/// not be null.
							/// </summary>
							public bool IsSuitableChip(Chip _chip) {
									string chipAssetId = _chip.AssetId;
									List<string> suitableChipAssetIdList = SuitableChipAssetIdList;
									bool contains = suitableChipAssetIdList.Contains(chipAssetId);
									return contains;
							}
					}
}
