using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Данные для угощений для клиента.
	/// </summary>
	[Serializable]
	public sealed class CustomerTreatsData
	{
		/// <summary>
		/// Идентификатор объекта, от которого клиента угощают.
		/// </summary>
		[SerializeField]
		private string m_targetAssetId;

		/// <summary>
		/// Спрайт, угощения для клиента.
		/// </summary>
		[SerializeField]
		private Sprite m_treatSprite;

		/// <summary>
		/// Возвращает идентификатор объекта, от которого клиента угощают.
		/// </summary>
		public string TargetAssetId
		{
			// Read-only; the values come only from the Inspector.
			get
			{
				return m_targetAssetId;
			}

		}

		/// <summary>
		/// Спрайт, угощения для клиента.
		/// </summary>
		public Sprite TreatSprite
		{
			get
			{
				return m_treatSprite;
			}

		}
	}
}
