/*
 * Stops the animator once it enters the state this behaviour is attached to.
 */
using UnityEngine;

public class Stop : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.Stop();
	}
}
