using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsSceneControl : MonoBehaviour
{
	[SerializeField]
	private Text soundSetting;
	[SerializeField]
	private Button restorePurchasesButton;
	[SerializeField]
	private Button buyRemoveAdsButton;
	[SerializeField]
	private Button buyEverythingButton;
	[SerializeField]
	private Text removeAdsSubtitle;
	[SerializeField]
	private Text buyEverythingSubtitle;
	[SerializeField]
	private Text removeAdsTitle;
	[SerializeField]
	private Text buyEverythingTitle;
	[SerializeField]
	private Text removeAdsPrice;
	[SerializeField]
	private Text buyEverythingPrice;
	[SerializeField]
	private PopupMessage popup;
	[SerializeField]
	private GameObject waitScreen;
	[SerializeField]
	private AudioSource winSound;

	// Use this for initialization
	private void Start ()
	{
		#if UNITY_ANDROID
		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("unityShowAd", "open_setting");
		#endif

		updateSoundSetting ();
		updateButtonsState ();

		this.restorePurchasesButton.interactable = false;
	}

	public void goToLevelSelect ()
	{
		SceneManager.LoadScene("Level select");
	}

	public void replayIntro ()
	{
		SceneManager.LoadScene("Intro");
	}

	public void toggleSounds ()
	{
		setSounds (!Preferences.sounds);
	}

	public void setSounds (bool enabled)
	{
		Preferences.sounds = enabled;
		updateSoundSetting ();
	}

	public void showAboutUs ()
	{ 
		Application.OpenURL ("https://www.baidu.com/");
	}

	public void restorePurchases ()
	{
		this.restorePurchasesButton.interactable = false;
	}

	public void removeAds ()
	{
		this.waitScreen.SetActive (true);
		this.buyRemoveAdsButton.interactable = false;
	}

	public void buyItAll ()
	{
		this.waitScreen.SetActive (true);
		this.buyEverythingButton.interactable = false;
	}

	#region InAppPurchasing

	private void onPurchase (string productId)
	{
		this.updatePurchase (productId, true);
	}

	private void updatePurchase (string productId, bool showThankYou = false)
	{
		this.waitScreen.gameObject.SetActive (false);
	}

	private void updateButtonsState()
	{
		buyRemoveAdsButton.gameObject.SetActive (false);
		buyEverythingButton.gameObject.SetActive (false);
		restorePurchasesButton.gameObject.SetActive (false);
		GameObject.Find ("About us panel").GetComponent<Button> ().gameObject.SetActive (false);
	}

	private void updateSoundSetting ()
	{
		bool soundsOn = Preferences.sounds;
		this.soundSetting.text = Data.data ().localizedString (soundsOn ? "settings sounds on" : "settings sounds off");

		if (Preferences.sounds) {
			AudioListener.pause = false;
		} else {
			AudioListener.pause = true;
		}
	}

	private void onFailure ()
	{
		this.waitScreen.gameObject.SetActive (false);
		this.updateButtonsState ();
	}

	private void test ()
	{
		this.buyEverythingButton.interactable = false;
		this.buyEverythingTitle.text = Data.data ().localizedString ("settings you unlocked all");
		this.buyEverythingSubtitle.text = Data.data ().localizedString ("settings thanks for support");
		this.buyEverythingPrice.gameObject.SetActive (false);

		this.winSound.Play ();

		this.popup.show (Data.data ().localizedString ("settings popup thankyou title"), Data.data ().localizedString ("settings popup thankyou text"));
	}

	#endregion
}
