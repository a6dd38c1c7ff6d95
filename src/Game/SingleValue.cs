/*
 * Wraps a single float, limited in the inspector to 0 through 1,000,000, so one tunable number can
 * live in its own asset.
 */
using UnityEngine;
using Game.Settings;

namespace Game {
					[CreateAssetMenu(fileName = "SingleValue", menuName = "Game/SingleValue")]
					public sealed class SingleValue : AScriptableObject {
							[Range(0.00f, 1000000.00f)]
							[SerializeField]
							private float m_value;

							public float Value {
									get {
											return m_value;
									}
							}
					}
}
