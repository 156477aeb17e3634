/*
 * Each time it is enabled, counts the label toward countTo over two seconds along countCurve, then
 * sets the exact value.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(NumberLabel))]
public class GiftCoinsLabel : MonoBehaviour {
	public int countFrom = 0;
	public int countTo = 10000;
	NumberLabel label;
	[SerializeField] AnimationCurve countCurve;

	float? startTime;

	void Start() {
		label = GetComponent<NumberLabel>();
	}

	void OnEnable() {
		startTime = Time.timeSinceLevelLoad;
	}

	void Update() {
		if (startTime == null) {
			return;
		}

		float time = Time.timeSinceLevelLoad - startTime.Value;
		if (time > 2f) {
			label.setValue(countTo);
			// The font grows by 20 every time a count finishes, so re-enabling the label grows it
			// again.
			GetComponent<Text>().fontSize += 20;
			startTime = null;
			return;
		}

		float percent = countCurve.Evaluate(time / 2f);
		float value = percent * countTo;
		label.setValue((int)value);
	}
}
