/*
 * Animator state behaviour that plays the summon sound through the animator object's
 * PlayAttackScript when the state is exited.
 */
using UnityEngine;

public class PlagueSummonTriggerSound : StateMachineBehaviour
{


    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.GetComponent<PlayAttackScript>().PlaySummonSound();
    }
}
