/*
 * Pause panel exposing its buttons and level label; SetInactive fades it out through the Fade
 * fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePausePanel : MonoBehaviour {
    public Text levelName;

    public Button restartButton;

    public Button levelSelectButton;

    public Button continueButton;

    private Fade fade;

    void Start() {
        fade = GetComponent<Fade>();
    }

    public void SetInactive() {
        fade.perform(inverse: true);
    }
}
