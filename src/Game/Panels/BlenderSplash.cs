/*
 * Maps a progress value supplied by the caller onto a particle system's start lifetime. Each
 * Update call interpolates between two bounds set in the inspector.
 */
using UnityEngine;

namespace Game.Panels
{
    [System.Serializable]
    public sealed class BlenderSplash
    {
        [SerializeField]
        private ParticleSystem m_particleSystem = null;

        [Range(0.2f, 1.8f)]
        [SerializeField]
        private float m_startLifetime0 = 0.2f;

        [Range(0.2f, 1.8f)]
        [SerializeField]
        private float m_startLifetime1 = 1.8f;

        private ParticleSystem ParticleSystem { get { return m_particleSystem; } }

        private float StartLifetime0 { get { return m_startLifetime0; } }

        private float StartLifetime1 { get { return m_startLifetime1; } }

        public void Update(float _progress)
        {
            var f0 = StartLifetime0;
            var f1 = StartLifetime1;
            // Mathf.Lerp clamps _progress to 0..1. With the defaults 0.2 and 1.8, a progress of
            // 0.5 gives 0.2 + 0.5 × 1.6 = 1.0 second.
            var f = Mathf.Lerp(f0, f1, _progress);
            var particle = ParticleSystem;
            particle.startLifetime = f;
        }
    }
}
