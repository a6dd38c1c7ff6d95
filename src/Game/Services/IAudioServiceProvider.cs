/*
 * Audio service with separate effect and music volumes: effects play by id or by clip info and
 * report a bool, while music plays from a playlist, fades in or out over a given duration, and
 * stops separately from effects.
 */
using Game.Audio;
using UnityEngine;

using AudioClipInfo = Game.NEW.Data.AudioClipInfo;

namespace Game.Services {
	public interface IAudioServiceProvider : IServiceProvider {
		float EffectsVolume { get; set; }
		float MusicVolume { get; set; }

		bool PlayEffect(string _id);
		bool PlayEffect(AudioClipInfo _audioClipInfo);

		void FadeInMusic(float _duration);
		void FadeOutMusic(float _duration);
		void PlayMusic(AudioPlaylist _audioPlaylist);
		void StopEffects();
		void StopMusic();
	}
}
