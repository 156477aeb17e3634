/*
 * At Awake only, hides every child renderer when the object starts below minY.
 */
using UnityEngine;

public class HideOutsideBounds : MonoBehaviour {
	public float minY = -0.5f;

	void Awake() {
		if (transform.position.y < minY) {
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) {
				renderer.enabled = false;
			}
		}
	}
}
