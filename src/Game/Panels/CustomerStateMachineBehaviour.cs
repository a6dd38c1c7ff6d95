/*
 * Runs when an animator state carrying this behaviour exits on a customer slot. It tells the slot
 * its hide completed, then lets the scene's DropBoosters check that slot's object for a bonus
 * booster. The DropBoosters lookup is cached after the first successful find.
 */
using Game.Gameplays;
using UnityEngine;

namespace Game.Panels
{
    public class CustomerStateMachineBehaviour : StateMachineBehaviour
    {
        private DropBoosters _dropBoostersSystem;

        private DropBoosters DropBoostersSytem
        {
            get
            {
                if (!_dropBoostersSystem)
                    _dropBoostersSystem = FindObjectOfType<DropBoosters>();
                return _dropBoostersSystem;
            }
        }

        public override void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
        {
            var customerMark = _animator.GetComponent<CustomerMark>();
            if (customerMark != null)
            {
                customerMark.OnCompleteHide();
                var dropBoosters = DropBoostersSytem;
                if (dropBoosters)
                    dropBoosters.CheckBonusBooster(_animator.gameObject);
            }
        }
    }
}
