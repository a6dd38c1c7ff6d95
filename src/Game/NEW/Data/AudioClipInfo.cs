using UnityEngine;

namespace Game.NEW.Data
{
    /// <summary>
    /// Представляет класс, хранящий информацию о звуковом файле.
    /// </summary>
    [CreateAssetMenu(fileName = "AudioClipInfo", menuName = "Game/NEW/Data/AudioClipInfo")]
    public sealed class AudioClipInfo : AScriptableObject
    {
        /// <summary>
        /// Null when no clip is assigned in the asset.
        /// </summary>
        public AudioClip AudioClip
        {
            get { return m_audioClip; }
        }

        [SerializeField]
        private AudioClip m_audioClip;
    }
}
