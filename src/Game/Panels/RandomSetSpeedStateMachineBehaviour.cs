/*
 * Gives the animator a random playback speed while a state is active and restores the previous
 * speed when the state exits.
 */
using UnityEngine;

namespace Game.Panels
{
    public class RandomSetSpeedStateMachineBehaviour : AStateMachineBehaviour
    {
        #region Fields

        [SerializeField, Range(0.5f, 1.0f)]
        private float m_maxSpeed = 1.0f;

        #endregion


        #region Properties

        private float RandomSpeed
        {
            // Random.Range picks a value between 0.5 and m_maxSpeed; with the default maximum of
            // 1.0, speed falls between 0.5 and 1.0.
            get { return Random.Range(0.5f, m_maxSpeed); }
        }


        private float OriginalSpeed
        {
            get;
            set;
        }

        #endregion


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Saved before it is overridden so that OnStateExit can restore it.
            OriginalSpeed = animator.speed;
            animator.speed = RandomSpeed;
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.speed = OriginalSpeed;
        }
    }
}
