/*
 * Runs one level: Start loads the target, time limit and star thresholds and wires the UI buttons,
 * and Update advances the clock, releases scheduled trains and ends the game on timeout. Crash and
 * delivery reports from other objects feed into gameover, which judges win or loss from the shared
 * passengers, crashed and time fields, saves progress and coins, and shows the end screen after a
 * delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class LevelControl : MonoBehaviour
{
	private String levelId;
	/// <summary>
	/// Defaults here are replaced in Start, either from the level data or from the fallback values.
	/// </summary>
	private int passengerTarget = 50;
	private int timeLimit = 100;
	
	private int silverTime = 80;
	private int goldTime = 60;

	[Header("Start trains on time")]
	public List<LevelEvent> events;

	/// <summary>
	/// Timeout also counts as failure, since past timeLimit gameRating() is 0.
	/// </summary>
	private bool failed {
		get {
			return passengers < passengerTarget || crashed || gameRating() == 0;
		}
	}

	public float followTime = 3f;
	[Header("Level intro")]
	public Train followTrain;

	public GameUI gameUI;

	[SerializeField] private WorldController worldController;
	[SerializeField] private GameObject rocketCart;

	[SerializeField] private bool win;
	[SerializeField] private GameObject tutorialPanel;

	[HideInInspector] public float time;
	[HideInInspector] public int coins;
	public bool paused;

	private int passengers;
	[HideInInspector] public bool gameOver;

	private bool crashed;
	private bool started;

	private static LevelControl _levelControl;

	public static LevelControl levelControl() {
		return _levelControl;
	}

	private void Awake() {
		_levelControl = this;
	}
	
	void Start () {
		if (gameUI == null) {
			gameUI = GameObject.Find ("Canvas").GetComponent<GameUI> ();
		}

		gameUI.gameObject.SetActive (true);
		
		Level level = worldController.levelForId (SceneManager.GetActiveScene ().name);
		if (level != null) {
			levelId = level.levelId;
			passengerTarget = level.passengerTarget;
			timeLimit = level.timeLimit;
			// Thresholds step down in tens from the limit: a 100 second limit gives silver at 90
			// and gold at 80.
			silverTime = level.timeLimit - 10;
			goldTime = level.timeLimit - 20;
		} else {
			levelId = "New level";
			passengerTarget = 100;
			timeLimit = 200;
			silverTime = 200;
			goldTime = 200;
		}

		if (followTrain) {
			CameraHandler camera = Camera.main.GetComponent<CameraHandler> ();
			camera.startFollowing (followTrain.gameObject, followTime, true);
		}

		gameUI.gameMenu.setCoins (Data.data ().loadCoins (), false);

		gameUI.LevelInfo = new LevelInfoData {
			levelId = this.levelId,
			timeLimit = this.timeLimit,
			passengerTarget = this.passengerTarget
		};

		gameUI.tryAgainAction = PlayAgain;
		gameUI.nextLevelAction = NextLevel;
		gameUI.levelSelectAction = GoToLevelSelect;

		GetComponent<TracksManager> ().connectAllTracks ();

		String sceneName = SceneManager.GetActiveScene ().name;

		// After repeated failures these scenes run slower: more than four consecutive crashes
		// gives 0.75 speed, three or four gives 0.9.
		if (sceneName.StartsWith ("world 4-") || sceneName == "World 8-1") {
			if (Preferences.consecutiveCrashes > 4) {
				Time.timeScale = 0.75f;
			} else if (Preferences.consecutiveCrashes > 2) {
				Time.timeScale = 0.9f;
			}
		}

		if (SceneManager.GetActiveScene ().name.StartsWith ("world")) {
			Camera.main.GetComponent<InputHandler> ().movementEnabled = false;
		}
	}

	public void winLevel () {
		this.didTransportPassengers (this.passengerTarget, 1);
	}
	
	void Update () {
		if (paused) return;

		if (win) winLevel ();

		time += Time.deltaTime;
		if (!gameOver) {
			gameUI.gameMenu.setTime (timeLimit, time);
			// Speeds the game up by 0.01 per frame until the time scale reaches 1.5, raising the
			// music pitch with it.
			if (Data.data().nextLevelHard && Time.timeScale < 1.5f) {
				gameUI.music.pitch += 0.001f;
				Time.timeScale += 0.01f;
			}
		} else {
			Time.timeScale = 1f;
		}

		if(time > timeLimit && gameOver == false)
		{
			gameover();
			StartCoroutine (explodeAllTrains ());
		}
			
		// Events whose time has come unfreeze their train and are removed; stepping i back keeps
		// the next entry from being skipped.
		for (int i = 0; i < events.Count; i++) {
			if (events[i].time <= time) {
				events[i].train.stopped = false;
				events.RemoveAt(i);
				i--;
			}
		}

		if (rocketCart != null && UnityEngine.Random.Range (0, 300000) == 1) { // 1 in 300000 chance of rocket cart happening every frame
			Instantiate (rocketCart);
		}
	}

	private IEnumerator explodeAllTrains () {
		// Cars are skipped; the other trains blow up one by one, 0.4 seconds apart.
		var trains = FindObjectsOfType<Train> ();
		for (int i = 0; i < trains.Length; i++) {
			var train = trains [i];
			if (train is Car) continue;
			yield return new WaitForSeconds (0.4f);
			train.crash ();
			gameUI.crashAudio.Play ();
		}
	}

	/// <summary>
	/// Example with a 100 second limit: finishing at 85 seconds returns 2, and at 105 seconds
	/// returns 0.
	/// </summary>
	private int gameRating() {
		if (time <= goldTime) return 3;
		if (time <= silverTime) return 2;
		if (time <= timeLimit) return 1;
		return 0;
	}

	private void gameover() {
		if (tutorialPanel != null) {
			tutorialPanel.SetActive (false);
		}
		gameOver = true;
		
		paused = true;

		// A loss counts toward the ad countdown and toward the consecutive crash count used in
		// Start; the flag passed to the lose screen is true when no crash occurred.
		if (failed) {
			Data.data ().adCountdown --;
			Preferences.consecutiveCrashes ++;

			Dispatch.after (this, 1.5f, delegate {
				gameUI.showLoseScreen (!crashed);
			});

			Moments.Recorder recorder = Camera.main.GetComponent<Moments.Recorder>();
			StartCoroutine (getSnapshot ());
			Dispatch.after (this, 1.5f, delegate {
				recorder.Pause ();
			});
		} else {
			Preferences.consecutiveCrashes = 0;

			// Computed now, so the delayed win screen shows the rating at the finish time.
			var rating = gameRating ();
			Dispatch.after (this, 0.5f, delegate {
				gameUI.showWinScreen (rating);
				gameUI.gameEndPanel.setWinnings (coins);
			});
			Data data = Data.data();
			String scene = SceneManager.GetActiveScene().name;

			// Stored ratings only ever rise; a status of zero or below also marks the level as
			// newly completed.
			int status = data.statusForLevel(scene);
			if (status <= 0) {
				data.justCompletedLevel = scene;
			}
			if (status < rating) {
				data.setLevelCompleted(scene, rating);
			}
			data.saveCoins(coins + data.loadCoins());
		}

		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// Captures the frame after three end-of-frame waits and passes the recorder's texture to the
	/// fail panel two frames later.
	/// </summary>
	private IEnumerator getSnapshot() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Moments.Recorder recorder = Camera.main.GetComponent<Moments.Recorder>();
		recorder.takeSnapshot();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		gameUI.gameFailPanel.setSnapshot(recorder.outputSnapshotTexture);
	}

	public void didCrash (GameObject train) {
		// Only the first crash is handled; the camera then follows the crashed train with no time
		// limit and input is disabled.
		if (gameOver) return;
		crashed = true;
		gameUI.crashAudio.Play ();
		gameUI.gameEnd (false);

		CameraHandler camera = Camera.main.GetComponent<CameraHandler> ();
		if (camera) {
			Camera.main.GetComponent<InputHandler> ().interactionEnabled = false;
			camera.startFollowing (train, float.MaxValue, false);
		}

		Shake shake = Camera.main.GetComponent<Shake>();
		if (shake) {
			shake.perform (0f);
		}
		gameover ();
	}

	public void didStartTrain() {
		if (!started) {
			started = true;
		}
	}
	
	public void didTransportPassengers(int newPassengers, int type) {
		if (gameOver) return;
		passengers += newPassengers;
		coins += newPassengers;

		gameUI.gameMenu.setPassengers (passengers, true);
		gameUI.gameMenu.setEarnedCoins (coins, true);

		if (passengers >= passengerTarget) {
			gameover ();
			gameUI.gameEnd (true);
		}
	}

	private void GoToLevelSelect () {
		gameUI.music.GetComponent<MusicPlayer>().fadeOut();
		Camera.main.GetComponent<CameraHandler> ().following = null;
		gameUI.animateOut ();
		// The scene loads after 0.5 seconds, leaving time for the music fade and UI animation.
		Dispatch.after (this, 0.5f, delegate {
			SceneManager.LoadScene ("Level select");
		});
	}

	private void NextLevel () {
		Level currentLevel = worldController.levelForId (SceneManager.GetActiveScene ().name);
		// Unknown scenes and the last level both fall back to level select.
		if (currentLevel == null) {
			GoToLevelSelect ();
			return;
		}
		Level nextLevel = worldController.nextLevel (currentLevel);
		if (nextLevel == null) {
			GoToLevelSelect ();
			return;
		}

		SceneManager.LoadScene (nextLevel.levelId);
	}

	private void PlayAgain () {
		// When the countdown runs out it is reset to 3 and the current scene is stored before
		// switching to the RemoveAds scene.
		if (Data.data ().adCountdown <= 0) {
			Data.data ().adCountdown = 3;
			PlayerPrefs.SetString ("removeAdsTargetScene", SceneManager.GetActiveScene ().name);
			showAd (delegate {
				SceneManager.LoadScene ("RemoveAds");
			});
		}
		else {
			SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
		}
	}

	private void showAd (Action completion) {
	}
}
