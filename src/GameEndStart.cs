/*
 * Animator state behaviour whose state-enter hook does nothing.
 */
using UnityEngine;

public class GameEndStart : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
    }
}
