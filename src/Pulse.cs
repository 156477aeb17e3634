/*
 * Once start runs, either by trigger or by a direct call, oscillates the uniform scale between 1
 * and 1 plus amount, with Update recomputing it each frame.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class Pulse : MonoBehaviour {
	float? startTime;

	enum Trigger {
		None, Start, OnEnable
	}
	[SerializeField]
	Trigger trigger;

	[SerializeField]
	float amount = 0.1f;

	Transform transform;

	void Awake() {
		transform = GetComponent<Transform>();
	}

	void Start() {
		if (trigger == Trigger.Start) {
			start();
		}
	}

	void OnEnable() {
		if (trigger == Trigger.OnEnable) {
			start();
		}
	}

	void Update() {
		if (startTime != null) {
			updateScale((float) startTime);
		}
	}

	void updateScale(float time) {
		// A sine mapped to 0..1 with a period of pi seconds; amount 0.1 gives a scale from 1.0 to
		// 1.1.
		float v = Mathf.Sin((Time.timeSinceLevelLoad-time) * 2f)/2f + 0.5f;
		transform.localScale = Vector3.one * (v * amount + 1);
	}

	public void start() {
		startTime = Time.timeSinceLevelLoad;
		updateScale((float) startTime);
	}

	public void stop() {

	}
}
