/*
 * ScriptableObject playlist that hands out its clips in endless round-robin order. The first
 * request copies the Inspector list into a queue, and each request moves the front clip to the
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Audio
{
    [CreateAssetMenu(fileName = "AudioPlaylist", menuName = "Game/AudioPlaylist")]
    public sealed class AudioPlaylist : ScriptableObject
    {
        [SerializeField]
        private List<AudioClip> m_audioClipList;

        private Queue<AudioClip> m_audioClipQueue;

        public AudioPlaylist() { }

        private List<AudioClip> AudioClipList
        {
            get
            {
                if (m_audioClipList == null)
                {
                    m_audioClipList = new List<AudioClip>();
                }

                return m_audioClipList;
            }
        }

        private Queue<AudioClip> AudioClipQueue
        {
            get
            {
                // The queue is built once, so list edits after the first request are not picked
                // up.
                if (m_audioClipQueue == null)
                {
                    var audioClipList = AudioClipList;
                    m_audioClipQueue = new Queue<AudioClip>(audioClipList);
                }

                return m_audioClipQueue;
            }
        }

        public bool GetNextAudioClip(out AudioClip _audioClip)
        {
            var audioClipQueue = AudioClipQueue;
            int audioClipCount = audioClipQueue.Count;
            if (audioClipCount > 0)
            {
                var audioClip = audioClipQueue.Dequeue();
                // Re-enqueueing the clip just taken rotates the queue: for A, B, C the calls
                // return A, B, C, A and so on.
                audioClipQueue.Enqueue(audioClip);
                _audioClip = audioClip;
                return true;
            }

            // An empty list gives false and a null clip.
            _audioClip = null;
            return false;
        }
    }
}
