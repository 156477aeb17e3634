using UnityEngine;

public class Progress : MonoBehaviour {
	public float filled;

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
