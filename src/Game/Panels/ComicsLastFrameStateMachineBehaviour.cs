/*
 * On entering its animator state, finds a StartComicsPanel on the animator's object or a parent
 * and calls ComicsShowedLastFrame on it; it does nothing when there is none.
 */
using UnityEngine;

namespace Game.Panels
{
    public class ComicsLastFrameStateMachineBehaviour : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StartComicsPanel comicsPanel = animator.GetComponentInParent<StartComicsPanel>();
            if (comicsPanel != null)
            {
                comicsPanel.ComicsShowedLastFrame();
            }
        }
    }
}
