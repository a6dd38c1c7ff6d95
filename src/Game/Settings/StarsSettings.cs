/*
 * Turns a remaining move count or remaining time into a star count by counting how many configured
 * thresholds the value reaches.
 */
using UnityEngine;

namespace Game.Settings {
					[CreateAssetMenu(fileName = "New Stars Settings", menuName = "Game/Settings/Stars Settings")]
					public sealed class StarsSettings : ScriptableObject {
							[Tooltip("Минимальные значения счетчика ходов,\n" +
									"которые должен достичь игрок, чтобы получить одну звезду.\n\n" +
									"Индекс в массиве обозначает индекс звезды.")]
							[SerializeField]
							private int[] m_moveStarsThresholds = new int[] { };

							[Tooltip("Минимальные значения счетчика времени,\n" +
									"которые должен достичь игрок, чтобы получить одну звезду.\n\n" +
									"Индекс в массиве обозначает индекс звезды.")]
							[SerializeField]
							private float[] m_timeStarsThresholds = new float[] { };

							/// <summary>
							/// The thresholds need not be sorted, since each one at or below the
							/// value adds a star. With {5, 10, 15} and 12 moves left the result is
							/// 2. An empty or null array gives 0.
							/// </summary>
							public int GetMovesStars(int _remainigMovesCount) {
									int[] movesStarsThresholds = m_moveStarsThresholds;
									if (m_moveStarsThresholds == null) {
											return 0;
									}

									int r = 0;
									for (int length = movesStarsThresholds.Length, i = 0; i < length; i++) {
											int movesStarsThreshold = movesStarsThresholds[i];
											if (movesStarsThreshold <= _remainigMovesCount) {
													r++;
											}
									}
									return r;
							}

							/// <summary>
							/// Counts the same way as GetMovesStars, over float thresholds. A
							/// threshold equal to the value still counts, so {30, 60} with 60 gives
							/// 2.
							/// </summary>
							public int GetTimeStars(float _remainigTimeCount) {
									float[] timeStarsThresholds = m_timeStarsThresholds;
									if (timeStarsThresholds == null) {
											return 0;
									}

									int r = 0;
									for (int length = timeStarsThresholds.Length, i = 0; i < length; i++) {
											float timeStarsThreshold = timeStarsThresholds[i];
											if (timeStarsThreshold <= _remainigTimeCount) {
													r++;
											}
									}
									return r;
							}
					}
}
