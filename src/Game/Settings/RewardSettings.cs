/*
 * Maps a day number to a coin reward by cycling through a configured list, and exposes a
 * configured hour of day unchanged.
 */
using UnityEngine;

namespace Game.Settings {
					[CreateAssetMenu(fileName = "RewardSettings", menuName = "Game/Settings/Reward Settings")]
					public class RewardSettings : AScriptableObject {
							[SerializeField]
							private int m_hourOfDayWhenRewardCouldBeGiven;

							[SerializeField]
							private RewardData[] m_rewardData;

							public int HourOfDayWhenRewardCouldBeGiven {
									get {
											return m_hourOfDayWhenRewardCouldBeGiven;
									}
							}

							/// <summary>
							/// Replaces a null array with an empty one on first read, so GetReward
							/// can read Length without its own null check.
							/// </summary>
							private RewardData[] RewardDataArray {
									get {
											if (m_rewardData == null) {
														m_rewardData = new RewardData[] { };
											}
											return m_rewardData;
									}
							}

							/// <summary>
							/// Day numbers start at 1: day 1 reads index 0, and with 3 entries day
							/// 4 wraps to index 0 again. C# % keeps the sign, so day 0 would give
							/// index -1. An empty list gives 0.
							/// </summary>
							public int GetReward(int _dayNumber) {
									RewardData[] rewardDataArray = RewardDataArray;
									int length = rewardDataArray.Length;
									if (length > 0) {
											int _i = _dayNumber - 1;
											int i = _i % length;

											RewardData rewardData = rewardDataArray[i];
											int coinsCount = rewardData.CoinsCount;
											return coinsCount;
									}
									return 0;
							}

							[System.Serializable]
							private struct RewardData {
									[SerializeField]
									private int m_coinsCount;

									/// <summary>
									/// A negative value set in the inspector is returned as its
									/// absolute value, for example -50 becomes 50.
									/// </summary>
									public int CoinsCount {
											get {
													return Mathf.Abs(m_coinsCount);
											}
									}
							}
					}
}
