/*
 * Grows the object from startScale to overScale, then settles to targetScale, then disables itself
 * so Update stops.
 */
using UnityEngine;

public class SpawnResizer : MonoBehaviour {
	public Vector3 startScale = new Vector3(0, 0, 0);
	public Vector3 overScale = new Vector3(0.6f, 0.6f, 0.6f);
	public Vector3 targetScale = new Vector3(0.5f, 0.5f, 0.5f);
	public float startToOver = 0.5f;
	public float overToTarget = 0.2f;
	public AudioSource soundEffect;

	float progress = 0;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		progress += Time.deltaTime;

		if (progress < startToOver) {
			// With the defaults, the scale is 0.3 at 0.25 s and 0.55 at 0.6 s on the way down;
			// from 0.7 s it is 0.5.
			transform.localScale = Vector3.Lerp(startScale, overScale, progress/startToOver);
		} else if (progress < startToOver + overToTarget) {
			float t = progress - startToOver;
			transform.localScale = Vector3.Lerp(overScale, targetScale, t/overToTarget);
		} else {
			transform.localScale = targetScale;
			enabled = false;
		}
	}
}
