/*
 * Plays sound effects over a fixed pool of AudioSources and music through an AudioPlayer, and
 * keeps both volumes in exposed parameters of an AudioMixer. The volume properties convert between
 * a 0..1 scale and the mixer's -80..0 range. PlayEffect by id first sets the effects volume, from
 * global settings on desktop editions or from the profile otherwise. It then finds the clip in
 * AudioClipInfoList and asks TryGetAudioSource for a free source, which is refused when the same
 * clip has just started on three sources. Music calls go straight to AudioPlayer.
 */
using Framework.Types;
using Game.Audio;
using Game.Data;
using Game.Editions;
using Game.Settings;
using UnityEngine;

namespace Game.Services
{
    [DisallowMultipleComponent]
    public sealed class DefaultAudioServiceProvider : AComponent,
        IAudioServiceProvider
    {
        #region Fields

        /// <summary>
        /// These must match parameter names exposed on the mixer; if they do not, GetFloat fails
        /// and the volume getters return 0.
        /// </summary>
        const string EXPOSED_PARAMETER_EFFECTS_VOLUME = "EffectsVolume";

        const string EXPOSED_PARAMETER_MUSIC_VOLUME = "MusicVolume";

        #region Serialized

        [SerializeField]
        private AudioClipInfoList m_audioClipInfoList;

        [SerializeField]
        private UnityEngine.Audio.AudioMixer m_audioMixer;

        [SerializeField]
        private AudioPlayer m_audioPlayer;

        [SerializeField]
        private AudioSource[] m_audioSourceArray;

        [SerializeField]
        private GlobalSettings m_globalSettings;

        #endregion

        #endregion

        // === ATTRIBUTES ================================================================


        #region Properties

        public float EffectsVolume
        {
            get
            {
                float exposedVolume = 0.0f;

                if (AudioMixer.GetFloat(EXPOSED_PARAMETER_EFFECTS_VOLUME, out exposedVolume))
                {
                    var normalizedVolume = NormalizeVolume(exposedVolume);
                    return normalizedVolume;
                }

                // Returns 0 when the parameter is not exposed, the same value as full silence.
                return 0.0f;
            }
            set
            {
                float exposedVolume = NormalizeVolumeInverse(value);

                // A failed SetFloat is ignored, and the mixer keeps its previous value.
                if (!AudioMixer.SetFloat(EXPOSED_PARAMETER_EFFECTS_VOLUME, exposedVolume))
                {
                }
            }
        }


        public float MusicVolume
        {
            get
            {
                float exposedVolume = 0.0f;

                if (AudioMixer.GetFloat(EXPOSED_PARAMETER_MUSIC_VOLUME, out exposedVolume))
                {
                    var normalizedVolume = NormalizeVolume(exposedVolume);
                    return normalizedVolume;
                }

                return 0.0f;
            }
            set
            {
                float exposedVolume = NormalizeVolumeInverse(value);

                if (!AudioMixer.SetFloat(EXPOSED_PARAMETER_MUSIC_VOLUME, exposedVolume))
                {
                }
            }
        }

        #endregion


        #region Private properties

        private GlobalSettings GlobalSettings
        {
            get { return m_globalSettings; }
        }


        private AudioClipInfoList AudioClipInfoList
        {
            get
            {
                // Created on demand when unassigned, so lookups fail instead of hitting null.
                if (m_audioClipInfoList == null)
                {
                    m_audioClipInfoList = new AudioClipInfoList();
                }

                return m_audioClipInfoList;
            }
        }


        private UnityEngine.Audio.AudioMixer AudioMixer
        {
            get { return m_audioMixer; }
        }


        private AudioPlayer AudioPlayer
        {
            get { return m_audioPlayer; }
        }


        private AudioSource[] AudioSourceArray
        {
            get
            {
                if (m_audioSourceArray == null)
                {
                    // An empty pool makes the effect loops do nothing and TryGetAudioSource return
                    // false.
                    m_audioSourceArray = new AudioSource[0];
                }

                return m_audioSourceArray;
            }
        }

        #endregion

        // === PROPERTIES ================================================================


        #region IAudioService methods

        bool IAudioServiceProvider.PlayEffect(string _id)
        {
            // The volume is refreshed on every call, before the clip lookup, so it follows the
            // settings even when the id is not found.
            if (Edition.HasData && Edition.Data.IsDesktop)
            {
                EffectsVolume = GlobalSettings.SoundVolume;
            }
            else
            {
                EffectsVolume = ProfileServiceProvider.SoundVolume;
            }

            AudioClipInfo audioClipInfo = null;
            AudioSource audioSource = null;

            if (TryGetAudioClipInfo(_id, out audioClipInfo))
            {
                AudioClip audioClip = audioClipInfo.AudioClip;

                if (TryGetAudioSource(audioClip, out audioSource))
                {
                    audioSource.clip = audioClip;
                    audioSource.Play();

                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// This overload does not refresh the effects volume; it plays at whatever value was last
        /// set.
        /// </summary>
        bool IAudioServiceProvider.PlayEffect(Game.NEW.Data.AudioClipInfo _audioClipInfo)
        {
            AudioSource audioSource = null;

            AudioClip audioClip = _audioClipInfo.AudioClip;
            if (TryGetAudioSource(audioClip, out audioSource))
            {
                audioSource.clip = audioClip;
                audioSource.Play();

                return true;
            }

            return false;
        }


        void IAudioServiceProvider.FadeInMusic(float _duration)
        {
            AudioPlayer player = AudioPlayer;
            player.FadeIn(_duration);
        }


        void IAudioServiceProvider.FadeOutMusic(float _duration)
        {
            AudioPlayer player = AudioPlayer;
            player.FadeOut(_duration);
        }


        void IAudioServiceProvider.PlayMusic(AudioPlaylist _audioPlaylist)
        {
            AudioPlayer player = AudioPlayer;

            // The playlist is replaced before Play, so the player starts the new list.
            player.AudioPlaylist = _audioPlaylist;
            player.Play();
        }


        void IAudioServiceProvider.StopEffects()
        {
            AudioSource[] audioSourceArray = AudioSourceArray;
            var arrayLength = audioSourceArray.Length;

            if (arrayLength > 0)
            {
                for (var i = 0; i < arrayLength; i++)
                {
                    var audioSource = audioSourceArray[i];

                    // Clearing the clip and stopping leaves every source idle, so
                    // TryGetAudioSource can pick it again.
                    audioSource.clip = null;
                    audioSource.Stop();
                }
            }
        }


        void IAudioServiceProvider.StopMusic()
        {
            AudioPlayer player = AudioPlayer;

            // The playlist is cleared before Stop, so nothing is left queued on the player.
            player.AudioPlaylist = null;
            player.Stop();
        }

        #endregion


        #region Public methods

        public float NormalizeVolume(float _volume)
        {
            // Maps -80..0 onto 0..1. For example, -20 gives 0.75 and -80 gives 0; values outside
            // the range clamp to the ends.
            float result = Mathf.InverseLerp(-80.0f, 0.0f, _volume);
            return Mathf.Clamp(result, 0.0f, 1.0f);
        }


        public float NormalizeVolumeInverse(float _t)
        {
            // The input is clamped first. For example, 0.5 gives -40, and 1.5 clamps to 1 and
            // gives 0.
            float result = Mathf.Clamp(_t, 0.0f, 1.0f);
            return Mathf.Lerp(-80.0f, 0.0f, result);
        }

        #endregion

        // === Public methods ============================================================


        #region Private methods

        private bool TryGetAudioClipInfo(string _id, out AudioClipInfo _audioClipInfo)
        {
            if (AudioClipInfoList.TryGet(_id, out _audioClipInfo))
            {
                return true;
            }

            return false;
        }


        private bool TryGetAudioClipInfoArray(string[] _idArray, out AudioClipInfo[] _audioClipInfoArray)
        {
            var idLength = _idArray.Length;

            if (idLength > 0)
            {
                using (var arrayAutoList = AutoList<AudioClipInfo>.Create())
                {
                    AudioClipInfo audioClipInfo = null;

                    for (var i = 0; i < idLength; i++)
                    {
                        var id = _idArray[i];

                        if (TryGetAudioClipInfo(id, out audioClipInfo))
                        {
                            arrayAutoList.Add(audioClipInfo);
                        }
                    }

                    _audioClipInfoArray = arrayAutoList.ToArray();

                    return true;
                }
            }

            _audioClipInfoArray = new AudioClipInfo[0];

            return false;
        }

        private bool TryGetAudioSource(AudioClip _audioClip, out AudioSource _audioSource)
        {
            AudioSource[] audioSourceArray = AudioSourceArray;
            var arrayLength = audioSourceArray.Length;

            if (arrayLength > 0)
            {
                var playingWithSameAudioClipCount = 0;

                for (var i = 0; i < arrayLength; i++)
                {
                    AudioSource audioSource = audioSourceArray[i];

                    // Counts sources playing this same clip whose playback position is still under
                    // 0.02 seconds, meaning they have only just started.
                    if (audioSource.isPlaying && audioSource.clip == _audioClip && audioSource.time < 0.02f)
                    {
                        playingWithSameAudioClipCount++;
                    }
                }

                // Example: three sources started the same click within 0.02 seconds; a fourth
                // request returns false even if a source is free, which limits identical effects
                // stacking in one burst.
                if (playingWithSameAudioClipCount >= 3)
                {
                    _audioSource = null;
                    return false;
                }

                // Takes the first idle source in array order. If every source is busy it returns
                // false, and nothing playing is cut off.
                for (var i = 0; i < arrayLength; i++)
                {
                    AudioSource audioSource = audioSourceArray[i];

                    if (!audioSource.isPlaying)
                    {
                        _audioSource = audioSource;
                        return true;
                    }
                }
            }

            _audioSource = null;

            return false;
        }

        #endregion
    }
}
