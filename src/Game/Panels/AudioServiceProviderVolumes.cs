/*
 * Binds sound and music sliders to the audio service and keeps the chosen volumes. Each slider
 * array holds the desktop slider at index 0 and the slider for other editions at index 1. The
 * volume setters turn any value at or below 0.5 into 0, apply it to the audio service and persist
 * it. OnEnable and the two Enabled setters copy the service's current volumes back into the
 * matching slider.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Game.Editions;
using Game.Events;
using Game.Services;
using Game.NEW.Data;
using Game.Settings;

namespace Game.Panels
{
    public class AudioServiceProviderVolumes : AComponent
    {
        /// <summary>
        /// Index 0 is used when the edition is desktop and index 1 otherwise, so each array needs
        /// at least the entry for the running edition.
        /// </summary>
        [SerializeField]
        private Slider[] m_sound;
        [SerializeField]
        private Slider[] m_music;

        [SerializeField]
        private GlobalSettings m_globalSettings;

        public GlobalSettings GlobalSettings
        {
            get { return m_globalSettings; }
        }

        public bool EffectsEnabled
        {
            // The assigned value is ignored; any assignment only resynchronises the slider.
            set { this.SyncEffectsValue(); }
        }

        public bool MusicEnabled
        {
            set { this.SyncMusicValue(); }
        }

        public float EffectsVolume
        {
            get
            {
                IAudioServiceProvider audioServiceProvider = this.AudioServiceProvider;

                if(audioServiceProvider != null)
                {
                    return audioServiceProvider.EffectsVolume;
                }

                // 0 is reported when no audio service is available.
                return 0f;
            }
            set
            {
                IAudioServiceProvider audioServiceProvider = this.AudioServiceProvider;

                if(audioServiceProvider != null)
                {
                    // Values up to 0.5 are treated as silence: 0.4 and 0.5 give 0, and 0.6 stays
                    // 0.6.
                    if(value <= 0.5f)
                    {
                        audioServiceProvider.EffectsVolume = 0;
                    }
                    else
                    {
                        audioServiceProvider.EffectsVolume = value;
                    }
                }

                GlobalSettings global = this.GlobalSettings;

                // Desktop editions save the effects volume in GlobalSettings and others save it in
                // the profile; a desktop edition without GlobalSettings also falls through to the
                // profile.
                if(Edition.HasData && Edition.Data.IsDesktop && global != null)
                {
                    if(value <= 0.5f)
                    {
                        global.SoundVolume = 0;
                    }
                    else
                    {
                        global.SoundVolume = value;
                    }
                }
                else
                {
                    IProfileServiceProvider profileServiceProvider = this.ProfileServiceProvider;

                    if(value <= 0.5f)
                    {
                        profileServiceProvider.SoundVolume = 0;
                    }
                    else
                    {
                        profileServiceProvider.SoundVolume = value;
                    }
                }
            }
        }

        public float MusicVolume
        {
            get
            {
                IAudioServiceProvider audioServiceProvider = this.AudioServiceProvider;

                if(audioServiceProvider != null)
                {
                    return audioServiceProvider.MusicVolume;
                }

                return 0f;
            }
            set
            {
                IAudioServiceProvider audioServiceProvider = this.AudioServiceProvider;
                
                if(audioServiceProvider != null)
                {
                    if(value <= 0.5f)
                    {
                        audioServiceProvider.MusicVolume = 0;
                    }
                    else
                    {
                        audioServiceProvider.MusicVolume = value;
                    }
                }

                GlobalSettings global = this.GlobalSettings;

                // Unlike the effects volume, music is saved only to GlobalSettings on every
                // edition, and it is not saved when no GlobalSettings is assigned.
                if(global != null)
                {
                    if(value <= 0.5f)
                    {
                        global.MusicVolume = 0;
                    }
                    else
                    {
                        global.MusicVolume = value;
                    }
                }
            }
        }

        private void OnEnable()
        {
            // Syncing on enable makes the sliders show the current volumes each time the panel
            // appears.
            this.SyncEffectsValue();
            this.SyncMusicValue();
        }

        private void SyncEffectsValue()
        {
            IAudioServiceProvider audioServiceProvider = this.AudioServiceProvider;

            if(audioServiceProvider != null)
            {
                if(Edition.HasData && Edition.Data.IsDesktop)
                {
                    // Assigning Slider.value raises onValueChanged when the value changes, so any
                    // listener bound to the volume setters runs again with the same value.
                    m_sound[0].value = audioServiceProvider.EffectsVolume;
                }
                else
                {
                    m_sound[1].value = audioServiceProvider.EffectsVolume;
                }
            }
        }

        private void SyncMusicValue()
        {
            IAudioServiceProvider audioServiceProvider = this.AudioServiceProvider;
        
            if(audioServiceProvider != null)
            {
                if(Edition.HasData && Edition.Data.IsDesktop)
                {
                    m_music[0].value = audioServiceProvider.MusicVolume;
                }
                else
                {
                    m_music[1].value = audioServiceProvider.MusicVolume;
                }
            }
        }
    }
}
