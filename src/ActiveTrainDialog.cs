/*
 * Stores the chosen skin index in Preferences, then runs this object's Fade.
 */
using UnityEngine;

public class ActiveTrainDialog : MonoBehaviour {
	public void selectSkin(int index) {
		Preferences.skin = index;
		GetComponent<Fade>().perform(0, true);
	}
}
