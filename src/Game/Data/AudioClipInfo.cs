using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Хранит данные для звукового клипа.
	/// </summary>
	[Serializable]
	public sealed class AudioClipInfo
	{
		/// <summary>
		/// Ссылка на аудиоклип.
		/// </summary>
		[SerializeField]
		private AudioClip m_audioClip;

		/// <summary>
		/// Идентификатор аудиоклипа.
		/// </summary>
		[SerializeField]
		private string m_id;

		/// <summary>
		/// Ссылка на аудиоклип.
		/// </summary>
		public AudioClip AudioClip
		{
			// Null when no clip is assigned in the Inspector.
			get
			{
				return m_audioClip;
			}
		}

		/// <summary>
		/// Идентификатор аудиоклипа.
		/// </summary>
		public string Id
		{
			get
			{
				// The key that AudioClipInfoList.TryGet matches on.
				return m_id;
			}
		}
	}
}
