/*
 * Level-complete panel that exposes its buttons and labels to other code, shows winnings with a
 * plus sign, fades out through Fade and forwards an ad request.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEndPanel : MonoBehaviour {
    public Text levelName;

    public Button levelSelectButton;

    public Button nextLevelButton;

    public Button adButton;

    public Hat hat;

    private Fade fade;

    public Text winningsText;

    public System.Action shouldShowAd;

    private void Start() {
        fade = GetComponent<Fade>();
        adButton.onClick.AddListener(showAd);
    }

    public void animateOut() {
        fade.perform(0, true);
    }

    public void setWinnings(int winnings) {
        winningsText.text = "+" + winnings;
    }

    public void showAd() {
        // The button is removed before the callback, so the ad can be requested once; shouldShowAd
        // must be assigned beforehand.
        Destroy(adButton.gameObject);
        shouldShowAd();
    }
}
