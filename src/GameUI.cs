/*
 * Drives the in-level screens. The LevelInfo setter fills the game menu and the intro, pause and
 * end panels from the level data. Start picks which panel shows first. pause, showLoseScreen and
 * showWinScreen open their panels and wire buttons to the tryAgain, nextLevel and levelSelect
 * actions that the owner assigns. Several of these points also call unityShowAd on the current
 * Android activity with a tag. animateOut closes whichever panels are open before it hides the
 * menus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameUI : MonoBehaviour {
	public GameEndPanel gameEndPanel;
	public GameIntroPanel gameIntroPanel;
	public GameFailPanel gameFailPanel;
	public GamePausePanel pausePanel;
	public GameMenu gameMenu;
	public GameObject pauseButton;
	public GameStatsMenu statsMenu;
	
	public AudioSource crashAudio;
	public AudioSource music;

	public UnityAction tryAgainAction;
	public UnityAction nextLevelAction;
	public UnityAction levelSelectAction;

	LevelInfoData levelInfo;
	public LevelInfoData LevelInfo {
		get {
			return levelInfo;
		} set {
			levelInfo = value;
			gameMenu.PassengerTarget = levelInfo.passengerTarget;
			gameMenu.setTime(levelInfo.timeLimit, 0f);

			Data data = Data.data();
			// The lookup key is the level id plus " title", so id 4 asks for "4 title". The same
			// text then goes to all three panels.
			string levelTitle = data.localizedString(levelInfo.levelId + " title");
			pausePanel.levelName.text = levelTitle;
			gameIntroPanel.levelName.text = levelTitle;
			gameEndPanel.levelName.text = levelTitle;
			gameIntroPanel.passengerCount.text = levelInfo.passengerTarget.ToString();
			gameIntroPanel.timeAvailable.text = levelInfo.timeLimit.ToString();
		}
	}

	[SerializeField] bool showIntro = true;

	/// <summary>
	/// tryAgainAction is invoked directly, so this throws if the owner never assigned it.
	/// </summary>
	public void tryAgain() {
		tryAgainAction();
	}

	void Start() {
		gameEndPanel.gameObject.SetActive(false);
		gameIntroPanel.gameObject.SetActive(showIntro);
		pausePanel.gameObject.SetActive(false);
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("unityShowAd", "level_start");
	}

	void OnApplicationPause(bool paused) {
		Debug.Log("OnApplicationPause");

		// Don't do this if the game is just starting.
		if (paused && Time.timeSinceLevelLoad > 1) {
			pause();
		}
	}

	public void gameEnd(bool win) {
		pauseButton.SetActive(false);

		// The music AudioSource's GameObject must carry a MusicPlayer.
		music.GetComponent<MusicPlayer>().didEnd(win);
	}
	
	public void showLoseScreen(bool timeout) {
		gameFailPanel.gameObject.SetActive(true);
		// These listeners are added without clearing earlier ones, so a second call attaches each
		// action again.
		gameFailPanel.tryAgainButton.onClick.AddListener(tryAgainAction);
		gameFailPanel.levelSelectButton.onClick.AddListener(levelSelectAction);
		gameFailPanel.timesUp.gameObject.SetActive(timeout);

		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("unityShowAd", "level_field");
	}

	public void showWinScreen(int rating) {
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("unityShowAd", "game_end");

		gameEndPanel.gameObject.SetActive(true);
		StartCoroutine(animateHats(rating));
		gameEndPanel.levelSelectButton.onClick.AddListener(levelSelectAction);
		gameEndPanel.nextLevelButton.onClick.AddListener(nextLevelAction);

		Move statsMoveOut = gameMenu.moveStats;
		// Each call shifts the stored origin up by 65, and the move then runs over one second.
		statsMoveOut.origin += new Vector2(0f, 65f);
		statsMoveOut.duration = 1f;
		statsMoveOut.perform(0f, true);
		statsMoveOut.targetTransform = null;

		Dispatch.after(this, 3f, delegate() {
			// After three seconds, earned coins fold into the total, so 100 coins plus 25 earned
			// becomes 125 coins with 0 earned.
			gameMenu.setCoins(gameMenu.coins + gameMenu.earnedCoins, true);
			gameMenu.setEarnedCoins(0, true);
		});
	}

	System.Collections.IEnumerator animateHats(int hats) {
		yield return new WaitForSeconds(1.5f);

		// Each hat past the threshold shows one hat and pops one clock, 0.5 s apart after a 1.5 s
		// wait. A rating of 2 shows hat 1 at 1.5 s and hat 2 at 2.0 s, and ratings of 0 or less
		// show nothing.
		if (hats > 0) {
			gameEndPanel.hat.animateHat(1);
			Pop clock = gameMenu.countdown.redClock.GetComponent<Pop>();
			clock.perform(0f, false);
			yield return new WaitForSeconds(0.5f);
		}

		if (hats > 1) {
			gameEndPanel.hat.animateHat(2);
			Pop clock = gameMenu.countdown.yellowClock.GetComponent<Pop>();
			clock.perform(0f, false);
			yield return new WaitForSeconds(0.5f);
		}

		if (hats > 2) {
			gameEndPanel.hat.animateHat(3);
			Pop clock = gameMenu.countdown.greenClock.GetComponent<Pop>();
			clock.perform(0f, false);
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void pause() {
		// The ad call comes before the guard, so an ignored pause still makes it.
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("unityShowAd", "level_pause");

		// Ignore the pause if in the intro or end screens.
		if (LevelControl.levelControl().gameOver || gameIntroPanel.gameObject.activeSelf)
			return;
		
		LevelControl.levelControl().paused = true;
		pausePanel.gameObject.SetActive(true);

		// Listeners are cleared before they are re-added, so pausing many times leaves one
		// listener per button.
		pausePanel.restartButton.onClick.RemoveAllListeners();
		pausePanel.levelSelectButton.onClick.RemoveAllListeners();
		pausePanel.continueButton.onClick.RemoveAllListeners();
		pausePanel.restartButton.onClick.AddListener(tryAgainAction);
		pausePanel.levelSelectButton.onClick.AddListener(levelSelectAction);
		// Continue clears the shared paused flag on LevelControl and hides the panel.
		pausePanel.continueButton.onClick.AddListener(delegate() {
			LevelControl.levelControl().paused = false;
			pausePanel.SetInactive();
		});
	}

	public void animateOut() {
		if (pausePanel.gameObject.activeSelf) {
			pausePanel.SetInactive();
		}

		if (gameEndPanel.gameObject.activeSelf) {
			gameEndPanel.animateOut();
		}

		if (gameFailPanel.gameObject.activeSelf) {
			gameFailPanel.animateOut();
		}

		gameMenu.hide();
		statsMenu.hide();
		// The main camera must have a parent that carries a DropIn3D.
		Camera.main.transform.parent.GetComponent<DropIn3D>().perform(0f, true);
	}
}
