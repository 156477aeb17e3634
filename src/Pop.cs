/*
 * Scales an object along an animation curve after a delay. It starts from Start or OnEnable
 * according to trigger, or from a call to perform or uiperform. perform picks the forward or
 * inverse curve, records a start time, applies the first frame at once and raises onPop. Update
 * then keeps calling updatePop until the duration has passed. At that point startTime is cleared,
 * and an inverse pop on an OnEnable trigger disables or destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;

public class Pop : MonoBehaviour {
	float? startTime;

	enum Trigger {
		None, Start, OnEnable
	}
	enum OnComplete {
		None,
		Disable,
		Destroy
	}

	[SerializeField]
	Trigger trigger;
	[SerializeField]
	float delay;
	[SerializeField]
	float duration = 0.5f;
	[SerializeField]
	AnimationCurve curve;
	[SerializeField]
	AnimationCurve inverseCurve;

	Vector3 initialScale;
	[SerializeField]
	bool useInitialScale;

	AnimationCurve currentCurve;

	[SerializeField]
	OnComplete onCompleteInverse = OnComplete.Disable;

	[SerializeField]
	UnityEvent onPop;

	/// <summary>
	/// Base scale is captured here, before OnEnable, so that every pop scales the authored scale.
	/// </summary>
	void Awake() {
		if (useInitialScale) {
			initialScale = transform.localScale;
		} else {
			initialScale = Vector3.one;
		}
	}

	void Start() {
		currentCurve = curve;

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
			updatePop((float) startTime);
		}
	}

	void updatePop(float time) {
		// are we done yet
		if (time + duration < Time.timeSinceLevelLoad) {
			startTime = null;

			if (currentCurve == inverseCurve && trigger == Trigger.OnEnable) {
				switch (onCompleteInverse) {
					case OnComplete.None:
						break;
					case OnComplete.Disable:
						gameObject.SetActive(false);
						break;
					case OnComplete.Destroy:
						Destroy(gameObject);
						break;
				}
			}

			return;
		}

		// use max to get rid of NaN problems... :/
		time = Mathf.Max(Time.timeSinceLevelLoad - time, 0);
		float s = currentCurve.Evaluate(time/duration);
		transform.localScale = initialScale * s;
	}

	public void uiperform(bool inverse) {
		perform(delay, inverse);
	}

	public void perform(float delay = 0, bool inverse = false) {
		currentCurve = inverse ? inverseCurve : this.curve;
		startTime = Time.timeSinceLevelLoad + delay;
		updatePop((float) startTime);
		onPop.Invoke();
	}
}
