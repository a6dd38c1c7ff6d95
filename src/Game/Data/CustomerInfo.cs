using Game.Gameplays;
using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Данные клиента.
	/// </summary>
	[Serializable]
	public sealed class CustomerInfo
	{
		/// <summary>
		/// Идентификатор целевого объекта.
		/// </summary>
		[SerializeField]
		private string m_targetAssetId;

		/// <summary>
		/// Минимальное количество.
		/// </summary>
		[SerializeField]
		private int m_minTarget;

		/// <summary>
		/// Максимальное количество.
		/// </summary>
		[SerializeField]
		private int m_maxTarget;

		/// <summary>
		/// Идентификатор ассета клиента.
		/// </summary>
		[SerializeField]
		private string m_customerAssetId;

		public CustomerInfo()
		{
			// Min and max start equal at one random value from the customer target limits;
			// serialized values replace them when loaded.
			var target = Framework.Utility.GetRandomInt32(CustomersGameplayUtility.CUSTOMER_TARGET_LIMIT_VALUE_MIN, CustomersGameplayUtility.CUSTOMER_TARGET_LIMIT_VALUE_MAX);
			MinTarget = target;
			MaxTarget = target;
		}

		/// <summary>
		/// Идентификатор целевого объекта.
		/// </summary>
		public string TargetAssetId
		{
			get
			{
				return m_targetAssetId;
			}
			set
			{
				m_targetAssetId = value;
			}
		}

		/// <summary>
		/// Максимальное количество.
		/// </summary>
		public int MaxTarget
		{
			get
			{
				return m_maxTarget;
			}
			set
			{
				m_maxTarget = value;
			}
		}

		/// <summary>
		/// Минимальное количество.
		/// </summary>
		public int MinTarget
		{
			get
			{
				return m_minTarget;
			}
			set
			{
				m_minTarget = value;
			}
		}

		/// <summary>
		/// Идентификатор ассета клиента.
		/// </summary>
		public string CustomerAssetId
		{
			get
			{
				return m_customerAssetId;
			}
			set
			{
				m_customerAssetId = value;
			}
		}

		/// <summary>
		/// Возвращает строковое представление объекта.
		/// </summary>
		public override string ToString()
		{
			// Semicolon-separated, for example "a;3;3;b"; none of the ids are escaped, so a
			// semicolon in an id makes the text ambiguous.
			return $"{m_targetAssetId};{m_minTarget};{m_maxTarget};{m_customerAssetId}";
		}
	}
}
