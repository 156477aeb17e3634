/*
 * While animating, fades three arrows in a staggered wave that repeats every second; otherwise
 * hides them.
 */
using UnityEngine;

public class IndicatorArrows : MonoBehaviour {
	public bool animating;

	[SerializeField] CanvasGroup disclosure1;
	[SerializeField] CanvasGroup disclosure2;
	[SerializeField] CanvasGroup disclosure3;


	void Update () {
		if (animating) {
			float localTime = Time.timeSinceLevelLoad % 1f;
			disclosure1.alpha = disclosureFadeForTime(localTime * 2f);
			disclosure2.alpha = disclosureFadeForTime((localTime * 2f) - 0.3f);
			disclosure3.alpha = disclosureFadeForTime((localTime * 2f) - 0.6f);
		} else {
			disclosure1.alpha = 0f;
			disclosure2.alpha = 0f;
			disclosure3.alpha = 0f;
		}
	}

	float disclosureFadeForTime(float time) {
		time = Mathf.Clamp(time, 0f, 1f);
		// The shifted sine gives 0 at inputs 0 and 1 and 1 at 0.5. Clamping keeps other inputs at
		// 0, so at localTime 0.4 the inputs are 0.8, 0.5 and 0.2, and arrow 2 is fully visible.
		return Mathf.Sin(time * Mathf.PI * 2f - Mathf.PI / 2f) / 2f + 0.5f;
	}
}
