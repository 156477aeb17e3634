/*
 * Runs the train depot scene. Start asks the Android activity to show an ad, connects the tracks,
 * sets the camera's closeness and shadow distance, marks each DepotTrack unlocked according to
 * TrainsController, and merges all static geometry; two seconds later it selects the train stored
 * in Preferences.skin. selectTrain highlights one train, stores its index as the skin and fills
 * the info panel, and done drives it away, fades out and loads Level select after a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class DepotController: MonoBehaviour {
    [SerializeField]
    DepotTrack[] tracks;

    [SerializeField]
    DepotTrainInfo trainInfo;

    [SerializeField]
    Fade fadeout;

    [SerializeField]
    TrainsController trainsController;

	// Use this for initialization
	void Start () {
        var ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = ac.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("unityShowAd", "open_depot");

        gameObject.AddComponent<TracksManager>().connectAllTracks();
        var cameraHandler = Camera.main.GetComponent<CameraHandler>();
        cameraHandler.closeness = 5.5f;
        cameraHandler.setOverrideShadowDistance(15);

        Dispatch.after(this, 2, () => {
            selectInitial();
        });

        foreach(var track in tracks) {
            var train = track.train;
            var controlled = trainsController.trainById(train.id);
            var unlocked = controlled.isUnlocked();
            track.unlocked = unlocked;
        }

        gameObject.AddComponent<CombineStatic>().combine(false);
	}
	
	/// <summary>
	/// Returns the first train marked selected, or null if there is none.
	/// </summary>
	DepotTrain selectedTrain {
		get {
			foreach(var track in tracks) {
				var train = track.train;
				if(train.selected) {
					return train;
				}
			}
			return null;
		}
	}

	void selectInitial() {
		// Skipped if the player already picked a train during the two-second delay.
		if(selectedTrain == null) {
			var index = Preferences.skin;
			index = Utils.clamp(index, 0, tracks.Length - 1);
			var track = tracks[index];
			// A locked track at the stored index leaves nothing selected, because selectTrain is
			// not called.
			if(track.unlocked) {
				selectTrain(track.train);
			}
		}
	}

	public void selectTrain(DepotTrain selectedTrain, bool playHornAlways = false) {
		for(int i = 0; i < tracks.Length; i++) {
			var track = tracks[i];
			var train = track.train;
			var selected = train == selectedTrain;
			// Every train is updated; the one already selected replays its horn only with
			// playHornAlways.
			train.setSelected(selected, playHornAlways);
			if(selected) {
				Preferences.skin = i;
				trainInfo.setData(train.title, train.country, train.year, train.countryFlag);
			}
		}
	}

	public void done() {
		selectedTrain.driveAway();
		fadeout.gameObject.SetActive(true);
		fadeout.perform(0, false);
		Dispatch.after(this, 1.0f, () => {
			SceneManager.LoadScene("Level select");
		});
	}
}
