/*
 * Holds a list of per-alias rewarded-ad entries edited in the inspector. Both lookups scan the
 * list in order and return the field of the first entry whose alias matches exactly (ordinal,
 * case-sensitive). They return zero when the list is null or no alias matches.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Settings {
					[CreateAssetMenu(fileName = "RewardedAdsSettings", menuName = "Cyvatix/RewardedAdsSettings")]
					public class RewardedVideoSettings : ScriptableObject {
							[SerializeField]
							private RewardedAdsData[] _adsData;

							/// <summary>
							/// Later entries with the same alias are never reached. A null alias
							/// matches an entry whose alias is also null.
							/// </summary>
							public int GetInternalReward(string alias) {
									if (_adsData == null) return 0;

									int count = _adsData.Length;
									for (int i = 0; i < count; i++) {
											RewardedAdsData data = _adsData[i];
											if (string.Equals(data.Alias, alias)) {
													return data.InternalRewardCount;
											}
									}
									return 0;
							}

							/// <summary>
							/// Uses the same scan as GetInternalReward. A zero result means either
							/// "not found" or "configured as zero", and callers cannot tell which.
							/// </summary>
							public int GetAdTimeOutInMinutes(string alias) {
									if (_adsData == null) return 0;

									int count = _adsData.Length;
									for (int i = 0; i < count; i++) {
											RewardedAdsData data = _adsData[i];
											if (string.Equals(data.Alias, alias)) {
													return data.AdTimeOutInMinutes;
											}
									}
									return 0;
							}
					}

					/// <summary>
					/// One inspector row; code can read its values but not change them.
					/// </summary>
					[System.Serializable]
					public class RewardedAdsData {
							[SerializeField]
							private string _alias;

							[SerializeField]
							private int _internalRewardCount;

							[SerializeField]
							private int _adTimeOutInMinutes;

							public string Alias { get { return _alias; } }
							public int InternalRewardCount { get { return _internalRewardCount; } }
							public int AdTimeOutInMinutes { get { return _adTimeOutInMinutes; } }
					}
}
