/*
 * Grows the object's scale by size times an animation curve value after perform is called.
 * perform(true) plays the curve as 1 minus its value.
 */
using UnityEngine;

public class TrainSelect : MonoBehaviour {

	[SerializeField]
	private AnimationCurve curve;
	[SerializeField]
	private float size;
	[SerializeField]
	private float duration;
	[SerializeField]
	private float delay;

	private  float? startTime;
	private bool inverse;
	private Vector3 startScale;

	void Start() {
		startScale = transform.localScale;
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

		// Once delay plus duration has passed, startTime is cleared and the scale is left where it
		// is.
		if (startTime.Value + duration + delay < Time.timeSinceLevelLoad) {
			startTime = null;
			return;
		}

		var time = (Time.timeSinceLevelLoad - (startTime.Value + delay)) / duration;
		var t = Mathf.Clamp(time, 0f, 1f);
		float d = this.curve.Evaluate(t);
		if (inverse) {
			d = 1f - d;
		}
		transform.localScale = startScale + Vector3.one * d * size;
	}
}
