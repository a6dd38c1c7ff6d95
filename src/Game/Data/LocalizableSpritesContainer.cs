using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Контейнер со спрайтами для локализации.
	/// </summary>
	[Serializable]
	public class LocalizableSpritesContainer
	{
		/// <summary>
		/// Спрайт для языка по умолчанию.
		/// </summary>
		[SerializeField]
		private LocalizableSprite m_default;

		/// <summary>
		/// Массив локализованных спрайтов.
		/// </summary>
		[SerializeField]
		private LocalizableSprite[] m_languages;

		/// <summary>
		/// Спрайт для языка по умолчанию.
		/// </summary>
		public LocalizableSprite Default
		{
			get
			{
				// Fallback sprite used when no entry in Languages fits.
				return m_default;
			}

		}

		/// <summary>
		/// Массив локализованных спрайтов.
		/// </summary>
		public LocalizableSprite[] Languages
		{
			get
			{
				// May be null or empty if not set in the Inspector; callers must check.
				return m_languages;
			}
		}
	}
}
