/*
 * Keeps an AudioSource cycling through a playlist. Each frame, Update checks whether the source
 * has stopped. If the app is focused and not paused, it then takes the next clip from the
 * AudioPlaylist and plays it. Unity's application callbacks keep the focus and pause flags
 * current. Play starts the next clip at once, Stop halts the current one, and the fades tween the
 * source's volume with DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Audio
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(AudioSource))]
    public sealed class AudioPlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioPlaylist m_audioPlaylist;

        /// <summary>
        /// Must be assigned in the Inspector; RequireComponent makes sure the component exists, but
        /// nothing here fetches it.
        /// </summary>
        [SerializeField]
        private AudioSource m_audioSource;

        private bool m_applicationPause;
        /// <summary>
        /// Starts true so playback can begin before any focus callback arrives.
        /// </summary>
        private bool m_applicationFocus = true;

        public AudioPlayer() { }

        private AudioSource AudioSource
        {
            get
            {
                return m_audioSource;
            }
        }

        public AudioPlaylist AudioPlaylist
        {
            get
            {
                return m_audioPlaylist;
            }
            set
            {
                m_audioPlaylist = value;
            }
        }

        private bool ApplicationFocus
        {
            get
            {
                return m_applicationFocus;
            }
            set
            {
                m_applicationFocus = value;
            }
        }

        private bool ApplicationPause
        {
            get
            {
                return m_applicationPause;
            }
            set
            {
                m_applicationPause = value;
            }
        }

        public bool Playing
        {
            get
            {
                var audioSource = AudioSource;
                bool playing = audioSource.isPlaying;
                return playing;
            }
        }

        private void OnApplicationFocus(bool _value)
        {
            ApplicationFocus = _value;
        }

        private void OnApplicationPause(bool _value)
        {
            ApplicationPause = _value;
        }

        private void Update()
        {
            // Because this polls isPlaying, a clip that ends or is stopped is replaced by the next
            // one on the following frame. Stop alone therefore does not silence the player while
            // the app is focused and not paused.
            if (ApplicationFocus)
            {
                if (!ApplicationPause)
                {
                    var audioSource = AudioSource;
                    if (audioSource != null)
                    {
                        if (!audioSource.isPlaying)
                        {
                            var audioPlaylist = AudioPlaylist;
                            if (audioPlaylist != null)
                            {
                                AudioClip audioClip = null;
                                if (audioPlaylist.GetNextAudioClip(out audioClip))
                                {
                                    Play(audioClip);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void Play()
        {
            var audioPlaylist = AudioPlaylist;
            AudioClip audioClip = null;
            // Requires AudioPlaylist to be set; the next clip replaces whatever is playing.
            if (audioPlaylist.GetNextAudioClip(out audioClip))
            {
                Play(audioClip);
            }
        }

        private void Play(AudioClip _audioClip)
        {
            var audioSource = AudioSource;
            if (audioSource != null)
            {
                audioSource.clip = _audioClip;
                audioSource.Play();
            }
        }

        public void Stop()
        {
            var audioSource = AudioSource;
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }

        public void FadeIn(float _duration)
        {
            // DOKill cancels fades already running on this source so a new fade does not compete
            // with an earlier one.
            AudioSource.DOKill();
            AudioSource.DOFade(1f, _duration);
        }

        public void FadeOut(float _duration)
        {
            AudioSource.DOKill();
            // Fading to zero leaves clips playing silently, and Update keeps advancing the
            // playlist at volume 0.
            AudioSource.DOFade(0f, _duration);
        }
    }

}
