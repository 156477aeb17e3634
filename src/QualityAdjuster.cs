/*
 * After the first second, measures average FPS over each ten frames. Once more than ten windows
 * fall below target and they outnumber the good ones, it lowers quality one step: a 30 FPS cap,
 * then no antialiasing, then low shadows.
 */
using UnityEngine;

public class QualityAdjuster : MonoBehaviour {
	int frameCounter = 0;
	float timeAccumulator = 0;
	int justFine = 0;
	int tooLow = 0;

	int targetFPS = 60;

	void Awake() {
		System.GC.Collect();
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if (Time.timeSinceLevelLoad > 1) {
			frameCounter++;
			timeAccumulator += Time.deltaTime;
			if (frameCounter == 10) {
				// E.g. ten frames in 0.2 s gives 50, counted as too low against a target of 60.
				int currentFPS = (int) (frameCounter/timeAccumulator);
				if (currentFPS < targetFPS - 1) {
					tooLow++;
				} else {
					justFine++;
				}

				if (tooLow > 10 && tooLow > justFine) {
					if (Application.targetFrameRate > 30) {
						Application.targetFrameRate = 30;
						tooLow = 0;
						justFine = 0;
						targetFPS = 30;
					} else if (QualitySettings.antiAliasing > 0) {
						QualitySettings.antiAliasing = 0;
						tooLow = 0;
						justFine = 0;
					} else {
						QualitySettings.shadowResolution = ShadowResolution.Low;
						// A target of zero can never be missed, so no further steps are taken.
						targetFPS = 0;
					}
				}

				frameCounter = 0;
				timeAccumulator = 0;
			}
		}
	}

	void lowerResolution() {
		Resolution r = Screen.currentResolution;
		Screen.SetResolution(r.width/2, r.height/2, true);
	}
}
