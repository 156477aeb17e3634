/*
 * Slides a RectTransform between the anchored position it had on Awake and hidePosition. This
 * happens either instantly or animated along curve over duration after an optional delay. An
 * animated call stores a MoveData that Update consumes each frame. A new call replaces it,
 * starting from wherever the element currently is.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {
	[SerializeField]
	float duration = 0.5f;
	[SerializeField]
	Vector2 hidePosition;
	[SerializeField]
	AnimationCurve curve;
	RectTransform rectTransform;
	Vector2 startPosition;

	struct MoveData {
		internal float startTime;
		internal Vector2 from;
		internal Vector2 to;
	}
	MoveData? move;

	void Awake() {
		rectTransform = GetComponent<RectTransform>();
		startPosition = rectTransform.anchoredPosition;
	}

	// Use this for initialization
	void Start () {
	
	}

	public void show(bool animated, float delay = 0) {
		if (animated) {
			move = new MoveData() {
				startTime = Time.timeSinceLevelLoad + delay,
				from = rectTransform.anchoredPosition,
				to = startPosition,
			};
		} else {
			rectTransform.anchoredPosition = startPosition;
		}
	}

	public void hide(bool animated, float delay = 0) {
		if (animated) {
			move = new MoveData() {
				startTime = Time.timeSinceLevelLoad + delay,
				from = rectTransform.anchoredPosition,
				to = hidePosition,
			};
		} else {
			rectTransform.anchoredPosition = hidePosition;
		}
	}

	void Update() {
		if (move != null) {
			updatePosition((MoveData) move);
		}
	}

	void updatePosition(MoveData data) {
		// Negative elapsed time during the delay is clamped to zero, so the element holds at the
		// curve's start value.
		float time = Mathf.Max(Time.timeSinceLevelLoad - data.startTime, 0);
		if (time > duration) {
			rectTransform.anchoredPosition = data.to;
			move = null;
		}
		float o = curve.Evaluate(time/duration);
		rectTransform.anchoredPosition = data.from + (data.to - data.from) * o;
	}
}
