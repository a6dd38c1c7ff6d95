/*
 * Finds the active edition before the first scene loads and exposes it statically. game.bin in
 * StreamingAssets names the edition and language. The edition TextAsset in Resources lists every
 * edition's data, and the first entry whose name matches becomes Data, with its forced language
 * replaced by game.bin's lang. If either file is missing or nothing matches, Data stays null and
 * HasData is false.
 */
using UnityEngine;
using System.IO;

namespace Game.Editions
{
	public static class Edition
	{
		private static readonly string EDITION_FILE_NAME = "edition";
		private static readonly string GAME_EDITION_FILE_NAME = "game.bin";

		private static EditionDataList m_allData;
		private static GameEdition m_gameEdition;
		private static EditionData m_data;

		public static bool HasData
		{
			get { return m_data != null; }
		}
		public static EditionData Data
		{
			get { return m_data; }
		}

		/// <summary>
		/// Unity runs this once before the first scene loads, so scene scripts can already read
		/// Data in Awake or OnEnable.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void LoadEdition()
		{
				var appPath = Application.streamingAssetsPath;
				var gameEditionPath = Path.Combine(appPath, GAME_EDITION_FILE_NAME);
				bool existEditionFile = File.Exists(gameEditionPath);
				if (existEditionFile) {
					var jsondata = File.ReadAllText(gameEditionPath);
					m_gameEdition = EditionSettings.DeserializeGameEdition(jsondata);
				}

			var resourceData = Resources.Load(EDITION_FILE_NAME, typeof(TextAsset));
			if (resourceData != null) {
				var resourceAsset = (TextAsset) resourceData;
				var jsondata = resourceAsset.text;
				m_allData = EditionSettings.Deserialize(jsondata);
			}
			if (m_allData == null || m_gameEdition == null) {
				return;
			}
			// The first matching name wins, so duplicate edition names after it are ignored.
			foreach (var item in m_allData.listEditionData) {
				if (item.EditionName == m_gameEdition.edition) {
					m_data = item;
					m_data.ForcedLanguageCode = m_gameEdition.lang;
					break;
				}
			}
			
		}
	}
}
