/*
 * Destroys the animator's whole GameObject as soon as the animator enters this state.
 */
using UnityEngine;

public class Remove : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Destroy(animator.gameObject);
	}
}
