/*
 * Rocks the object about its local z axis in a triangle-shaped swing. StartBob resets z to the
 * value captured in Start and restarts the timer, and Update ramps the offset from zero up to
 * bobAngle times bobDir over bobTime, then back to zero.
 */
using UnityEngine;

public class Bobbing: MonoBehaviour {
	public float bobAngle = 25.0f;
	public float bobTime = 0.1f;

	float sinceStartBob;

	float zOnTap;

	float bobDir;

	void Start() {
		zOnTap = transform.localEulerAngles.z;
	}

	public void SetDir(float bobDir) {
		this.bobDir = bobDir;
	}

	public void StartBob(float bobDir) {
		this.bobDir = bobDir;
		sinceStartBob = 0;
		var euler = transform.localEulerAngles;
		euler.z = zOnTap;
		transform.localEulerAngles = euler;
	}

	void Update() {
		float rotateZDelta = 0;
		
		// With bobTime 0.1, the offset at 0.05 is half of bobAngle, and from 0.2 on it stays at
		// zero until the next StartBob.
		if(sinceStartBob < bobTime) { // first half
			rotateZDelta = sinceStartBob / bobTime;
		}else if(sinceStartBob < bobTime * 2.0f) { // second half
			float x = sinceStartBob - bobTime;
			rotateZDelta = 1.0f - x / bobTime;
		}
		
		var euler = transform.localEulerAngles;
		euler.z = zOnTap + bobAngle * rotateZDelta * bobDir;
		transform.localEulerAngles = euler;

		sinceStartBob += Time.fixedDeltaTime;
	}
}
