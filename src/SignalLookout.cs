/*
 * While a train is inside this trigger, the parent signal ignores trains entering its own trigger.
 */
using UnityEngine;

public class SignalLookout : MonoBehaviour {
	public Signal parent;

	void OnTriggerEnter(Collider other) {
		if (other.GetComponent<Train>() != null) {
			parent.dontTrigger = true;
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.GetComponent<Train>() != null) {
			parent.dontTrigger = false;
		}
	}
}
