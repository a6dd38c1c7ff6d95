/*
 * Records one booster's id and its remaining uses. The count is kept in an EncryptedInt, created
 * on first access, and never stored below zero.
 */
using System;
using Game.Data;
using UnityEngine;

namespace Game.Profiles
{
	[Serializable]
	public class ProfileBoosterData
	{
		[SerializeField]
		private string m_boosterId;
		[SerializeField]
		private EncryptedInt m_remainingUses;

		public string BoosterId
		{
			get => m_boosterId;
			set => m_boosterId = value;
		}

		public int RemainingUses
		{
			get
			{
				if (m_remainingUses == null)
				{
					m_remainingUses = new EncryptedInt();
				}

				return m_remainingUses.Value;
			}
			set
			{
				if (m_remainingUses == null)
				{
					m_remainingUses = new EncryptedInt();
				}

				// A negative input is stored as 0, so -3 becomes 0.
				m_remainingUses.Value = Mathf.Clamp(value, 0, int.MaxValue);
			}
		}

		public void OnValidate()
		{
			RemainingUses = Mathf.Clamp(RemainingUses, 0, int.MaxValue);
		}
	}
}
