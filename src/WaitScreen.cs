/*
 * Sets up the app at launch: frame rate, screen sleep, anti-aliasing, back button and time scale.
 * It resets Preferences unless their state marker is 2 and defaults the selected world. It then
 * loads the intro on the first run and level select after that, holding the new scene back from
 * activating for one second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaitScreen : MonoBehaviour {

    // Use this for initialization
    void Start() {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.antiAliasing = 0;
        Input.backButtonLeavesApp = true;
        Time.timeScale = 1;

        // Any stored state other than 2 triggers a reset, and writing 2 afterwards keeps the reset
        // from repeating.
        if (Preferences.state != 2) {
            Preferences.reset();
            Preferences.state = 2;
        }

        Preferences.justStarted = true;

        if (Preferences.selectedWorld == null) {
            Preferences.selectedWorld = "World 3";
        }

        StartCoroutine(playLogo());
    }

    IEnumerator playLogo() {
        startGame();
        yield break;
    }

    void startGame() {
        if (!Data.data().didPlayIntro) {
            Data.data().didPlayIntro = true;
            StartCoroutine(loadScene("Intro"));
        } else {
            StartCoroutine(loadScene("Level select"));
        }
    }

    IEnumerator loadScene(string name) {
        AsyncOperation process = SceneManager.LoadSceneAsync(name);
        // Loading continues in the background while activation is blocked, so the switch happens
        // no sooner than one second after the call.
        process.allowSceneActivation = false;
        yield return new WaitForSeconds(1);
        process.allowSceneActivation = true;
    }
}
