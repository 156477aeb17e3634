/*
 * Fades the attached CanvasGroup in and out in random one-second flashes.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))] 
public sealed class Shimmer : MonoBehaviour
{
	private CanvasGroup canvasGroup;
	private float? startTime;

	private void Awake ()
	{
		canvasGroup = this.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
	}

	private void Update ()
	{
		if (startTime.HasValue) {
			float elapsed = Time.timeSinceLevelLoad - startTime.Value;
			if (elapsed > 1f) {
				startTime = null;
				canvasGroup.alpha = 0;
			}
			else {
				canvasGroup.alpha = Mathf.Sin (elapsed * Mathf.PI);
			}
		}
		else if (UnityEngine.Random.Range(0, 100) == 1) {
			startTime = Time.timeSinceLevelLoad;
		}
	}
}
