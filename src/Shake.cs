/*
 * Bounces the object vertically from its resting position with a decaying sine over duration
 * seconds, once perform runs by trigger or direct call.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	float? startTime;

	enum Trigger {
		None, Start, OnEnable
	}
	[SerializeField]
	Trigger trigger;
	[SerializeField]
	float delay;
	[SerializeField]
	float duration = 0.5f;
	[SerializeField]
	float intensity = 10f;

	Vector3 startPosition;
	Transform transform;

	void Awake() {
		transform = GetComponent<Transform>();
		// Captured here, so a shake that starts from OnEnable before Start uses the resting position.
		startPosition = transform.localPosition;
	}

	void Start() {
		if (trigger == Trigger.Start) {
			perform(delay);
		}
	}

	void OnEnable() {
		if (trigger == Trigger.OnEnable) {
			perform(delay);
		}
	}

	void Update() {
		if (startTime != null) {
			updatePosition((float) startTime);
		}
	}

	void updatePosition(float time) {
		time = Time.timeSinceLevelLoad - time;
		// Clamping keeps t above zero for the logarithm, including during the delay when elapsed
		// time is negative.
		float t = Mathf.Clamp(time/duration, 0.00001f, 1f);
		// The damping factor 1 - log10(10t) is 5 near the start, 1 at t 0.1 and 0 at t 1, so the
		// shake ends at rest.
		float offset = Mathf.Sin(100f * t) * (1f - Mathf.Log10(t * 10f));
		transform.localPosition = startPosition - new Vector3(0, offset * intensity, 0);
	}

	public void perform(float delay = 0) {
		startTime = Time.timeSinceLevelLoad + delay;
		updatePosition((float) startTime);
	}
}
