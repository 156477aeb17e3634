using UnityEngine;

public class ProgressIndicator : MonoBehaviour {
	public float filled;

	/// <summary>
	/// Takes a percentage, 0 to 100, and fills the bar to that fraction.
	/// </summary>
	public void setFilled(int percent) {
		filled = percent / 100f;
	}

	float fillSpeed = 0.02f;

	// Update is called once per frame
	void Update () {
		float i = GetComponent<RectTransform>().localScale.x;

		// Snaps to the target once it is within one step, so the bar does not oscillate around it.
		if (Mathf.Abs(filled - i) < fillSpeed)
			i = filled;
		else if (filled < i)
			i -= fillSpeed;
		else
			i += fillSpeed;

		GetComponent<RectTransform>().localScale = new Vector3(i, 1f, 1f);
	}
}
