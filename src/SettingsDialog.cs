/*
 * Button handlers for the settings dialog. They wipe all saved data or add 1000 coins, each
 * followed by reloading the level select scene. They also open other scenes and close the dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsDialog : MonoBehaviour {
	public void clearProgress() {
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene("Level select");
	}

	public void gainCoins() {
		Data.data().saveCoins(Data.data().loadCoins() + 1000);
		SceneManager.LoadScene("Level select");
	}

	public void freeGift() {
		SceneManager.LoadScene("Gift");
	}

	public void closeSettings() {
		GetComponent<Fade>().perform(0, true);
	}

	public void intro() {
		SceneManager.LoadScene("Intro");
	}
}
