using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Локализованный спрайт.
	/// </summary>
	[Serializable]
	public class LocalizableSprite
	{
		/// <summary>
		/// Спрайт для активного языка.
		/// </summary>
		[SerializeField]
		private Sprite m_sprite;

		/// <summary>
		/// Содержит информацию для какого языка данный <see cref="Sprite"/>.
		/// </summary>
		[SerializeField]
		private SystemLanguage m_language = SystemLanguage.English;

		/// <summary>
		/// Содержит информацию для какого языка данный <see cref="Sprite"/>.
		/// </summary>
		public SystemLanguage Language
		{
			// Defaults to English when not set in the Inspector.
			get
			{
				return m_language;
			}
		}

		/// <summary>
		/// Спрайт для активного языка.
		/// </summary>
		public Sprite Sprite
		{
			get
			{
				// Null when no sprite is assigned.
				return m_sprite;
			}
		}
	}
}
