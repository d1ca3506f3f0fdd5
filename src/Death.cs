/*
 * When an animator state exits, calls death() on the same object's Unit component.
 */
using UnityEngine;


    public class Death : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.gameObject.GetComponent<Unit>().death();
        }
    }
