/*
 * When the state exits, clears the animator's shoot bool that Shooting.shoot sets.
 */
using UnityEngine;

    public class done : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetBool("shoot", false);
        }
    }
