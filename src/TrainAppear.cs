/*
 * Slides the object along its local forward axis by an animation curve value times distance. It
 * plays once on Start and again whenever perform is called; perform(true) uses inverseCurve
 * instead.
 */
using UnityEngine;

public class TrainAppear : MonoBehaviour {

	[SerializeField]
	private AnimationCurve curve;
	[SerializeField]
	private AnimationCurve inverseCurve;
	public float distance;
	public float duration;
	public float delay;

	private float? startTime;
	private bool inverse;
	private Vector3 startPosition;

	void Start() {
		startPosition = transform.localPosition;
		perform(false);
	}

	public void perform(bool inverse) {
		this.inverse = inverse;
		startTime = Time.timeSinceLevelLoad;
	}

	void Update() {
		updatePosition();
	}

	private void updatePosition()
	{
		if(startTime == null) {
			return;
		}

		// Once delay plus duration has passed, startTime is cleared and the position is no longer
		// updated.
		if (startTime.Value + duration + delay < Time.timeSinceLevelLoad) {
			startTime = null;
			return;
		}

		var appearCurve = (inverse == false) ? curve : inverseCurve;

		// Normalised progress after the delay: with delay 0.5 and duration 1, one second after
		// perform gives 0.5.
		var time = (Time.timeSinceLevelLoad - (startTime.Value + delay)) / duration;
		var t = Mathf.Clamp(time, 0f, 1f);
		float d = appearCurve.Evaluate(t) * distance;
		transform.localPosition = startPosition + Vector3.forward * d;
	}
}
