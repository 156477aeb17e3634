using UnityEngine;

public class Screenshot : MonoBehaviour {
	public bool tmp;

	// Update is called once per frame
	void Update () {
		// tmp lets a shot be triggered from the inspector; it is cleared so only one shot is
		// taken.
		if (Input.GetKeyDown("space") || tmp) {
			tmp = false;
			// The scale factor 2 doubles the capture resolution.
			Application.CaptureScreenshot("lol.png", 2);
		}
	}
}
