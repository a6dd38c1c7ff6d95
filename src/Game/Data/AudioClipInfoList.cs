using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Хранит коллекцию информации для всех аудиоклипов.
	/// </summary>
	[CreateAssetMenu(fileName = "AudioClipInfoList", menuName = "Game/Data/AudioClipInfoList")]
	public sealed class AudioClipInfoList : ScriptableObject
	{
		/// <summary>
		/// Список данных для аудиоклипов.
		/// </summary>
		[SerializeField]
		private List<AudioClipInfo> m_list;

		/// <summary>
		/// Список данных для аудиоклипов.
		/// </summary>
		private List<AudioClipInfo> List
		{
			get
			{
				// A null list from serialization is treated as empty, so TryGet never throws on
				// it.
				if (m_list == null)
				{
					m_list = new List<AudioClipInfo>();
				}
				return m_list;
			}
		}

		/// <summary>
		/// Получить информацию для аудиоклипа по указанному идентификатору.
		/// </summary>
		public bool TryGet(string _id, out AudioClipInfo _audioClipInfo)
		{
			var list = List;
			var listCount = List.Count;
			if (listCount > 0)
			{
				// Linear search; with duplicate ids the first entry in the list wins.
				for (var i = 0; i < listCount; i++)
				{
					var audioClipInfo = list[i];
					if (audioClipInfo.Id == _id)
					{
						_audioClipInfo = audioClipInfo;
						return true;
					}
				}
			}
			// An unknown id gives false and a null out value.
			_audioClipInfo = null;
			return false;
		}
	}
}
