/*
 * Editor asset that authors one EditionData and converts between JSON and edition objects with
 * JsonUtility. SerializeToJson writes a single pretty-printed edition, while Deserialize expects
 * the list wrapper that Edition reads.
 */
using UnityEngine;

namespace Game.Editions
{
	[CreateAssetMenu(fileName = "New Edition Settings", menuName = "Game/Edition")]
	public sealed class EditionSettings : ScriptableObject
	{
		[SerializeField] private EditionData m_data;

		public EditionData Data { get { return m_data; } }

		public string SerializeToJson()
		{
			string jsonData = JsonUtility.ToJson(m_data, true);
			return jsonData;
		}
        public static EditionDataList Deserialize(string _jsondata)
		{
			var data = JsonUtility.FromJson<EditionDataList>(_jsondata);
			
			return data;
		}
		public static GameEdition DeserializeGameEdition(string _jsondata)
		{
			var data = JsonUtility.FromJson<GameEdition>(_jsondata);
			
			return data;
		}
	}
}
