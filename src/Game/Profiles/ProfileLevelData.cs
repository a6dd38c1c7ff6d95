/*
 * Records one level's id, its unlock and start-bonus flags, and a high score and star count kept
 * in EncryptedInt wrappers. Through the setters, both values can only grow.
 */
using System;
using Game.Data;
using UnityEngine;

namespace Game.Profiles
{
	[Serializable]
	public sealed class ProfileLevelData
	{
		[SerializeField]
		private string m_levelAssetId;
		[SerializeField]
		private bool m_isUnlocked;
		[SerializeField]
		private bool m_startBonusesReceived;
		[SerializeField]
		private EncryptedInt m_highScore;
		[SerializeField]
		private EncryptedInt m_starsCount;

		public string LevelAssetId
		{
			get => m_levelAssetId;
			set => m_levelAssetId = value;
		}

		public int HighScore
		{
			get
			{
				if (m_highScore == null)
				{
					m_highScore = new EncryptedInt();
				}

				return m_highScore.Value;
			}
			set
			{
				
				// Reading HighScore here creates m_highScore if it is null, which the write below
				// relies on. A lower value, such as 80 after 120, is ignored.
				if (value < HighScore)
				{
					return;
				}

				m_highScore.Value = Mathf.Clamp(value, 0, int.MaxValue);
			}
		}
		
		public int StarsCount
		{
			get
			{
				if (m_starsCount == null)
				{
					m_starsCount = new EncryptedInt();
				}

				return m_starsCount.Value;
			}
			set
			{
				if (value < StarsCount)
				{
					return;
				}
				// A lower star count is discarded, and larger values are capped at 3, so 5 is
				// stored as 3. The StarsCount read above has already created the wrapper.
				m_starsCount.Value = Mathf.Clamp(value, 0, 3);
			}

		}

		public bool IsUnlocked
		{
			get => m_isUnlocked;
			set => m_isUnlocked = value;
		}

		public bool StartBonusesReceived
		{
			get => m_startBonusesReceived;
			set => m_startBonusesReceived = value;
		}

		public void OnValidate()
		{
			HighScore = Mathf.Clamp(HighScore, 0, int.MaxValue);
		}
	}
}
