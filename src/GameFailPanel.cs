/*
 * Drives the level-fail panel, which shows a snapshot and lets the player share a replay GIF
 * through an Android share sheet. The first share asks the camera's GIF recorder to save
 * replay.gif. The recorder's callbacks only set fields, and Update turns them into the progress
 * panel and the deferred share. A saved file is reused by later shares and is deleted both when
 * the panel starts and when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameFailPanel : MonoBehaviour {
    public Button tryAgainButton;

    public Button levelSelectButton;

    public Text timesUp;

    [SerializeField]
    private bool hideRegionButton = false;

    [SerializeField]
    private GameObject processingPanel;

    [SerializeField]
    private ProgressIndicator progressIndicator;

    [SerializeField]
    private RawImage snapshot;

    /// <summary>
    /// Set while the recorder saves the GIF, so a second share waits for that save.
    /// </summary>
    private bool isProcessingGif = false;
    /// <summary>
    /// Save progress while a save runs, scaled by 100 for the indicator, and null otherwise; Update
    /// shows the processing panel only while it is set.
    /// </summary>
    private float? progress;
    private Fade fade;
    private Moments.Recorder recorder;

    private void Start() {
        fade = GetComponent<Fade>();

        // When hideRegionButton is set and the intro has not been played, the level-select button
        // is hidden.
        if (hideRegionButton && !Data.data().didPlayIntro) {
            levelSelectButton.gameObject.SetActive(false);
        }

        // Removing any earlier replay.gif makes the first share record this attempt rather than
        // reuse an old file.
        System.IO.File.Delete(Application.persistentDataPath + "/replay.gif");

        recorder = Camera.main.GetComponent<Moments.Recorder>();
        recorder.OnFileSaved += onFileSaved;
        recorder.OnFileSaveProgress += onFileSaveProgress;
        recorder.OnPreProcessingDone += onPreProcessingDone;
    }

    public void setSnapshot(RenderTexture texture) {
        snapshot.texture = texture;
    }

    /// <summary>
    /// Set by the save callback and consumed by the next Update, which shares exactly once.
    /// </summary>
    private bool readyToShare = false;

    private void Update() {
        if (progress != null) {
            processingPanel.SetActive(true);
            // Progress 0.37 fills the indicator to 37.
            progressIndicator.setFilled((int) (progress * 100));
        } else {
            processingPanel.SetActive(false);
        }

        if (readyToShare) {
            readyToShare = false;
            share();
        }
    }

    private void OnDestroy() {
        System.IO.File.Delete(Application.persistentDataPath + "/replay.gif");
    }

    public void animateOut() {
        fade.perform(0, true);
    }

    public void shareCrash() {
        if (isProcessingGif) {
            return;
        }

        // An existing file counts as a finished save and is shared at once.
        if (System.IO.File.Exists(Application.persistentDataPath + "/replay.gif")) {
            share();
        } else {
            processingPanel.SetActive(true);
            isProcessingGif = true;
            recorder.Save("replay");
        }
    }

    private void share() {
        shareReplayImageAndroid();
    }

    private string shareText() {
        // The title key is the current level id followed by " title"; the localized share text is
        // a format string that receives it as its first argument.
        string t = Data.data().localizedString(LevelControl.levelControl().gameUI.LevelInfo.levelId + " title");

        return string.Format(Data.data().localizedString("share text") + " https://trains.example", t);
    }

    private void shareReplayImageAndroid() {
        Debug.Log("==> shareReplayImageAndroid");
        string path = Application.persistentDataPath + "/replay.gif";

        var intentClass = new AndroidJavaClass("android.content.Intent");
                Debug.Log("==> 1");
        var intentObject = new AndroidJavaObject("android.content.Intent");
                Debug.Log("==> 2");
        // Builds an ACTION_SEND intent carrying the GIF as a file URI stream, the share text and
        // the image/gif type.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                Debug.Log("==> 3");
        var uriClass = new AndroidJavaClass("android.net.Uri");
                Debug.Log("==> 4");
        var uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
                Debug.Log("==> 5");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                Debug.Log("==> 6");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText());
                Debug.Log("==> 7");
        intentObject.Call<AndroidJavaObject>("setType", "image/gif");
        Debug.Log("==> 8");
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log("==> 9");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log("==> Calling runOnUiThread" );
        // The activity is started from inside runOnUiThread, on the Android UI thread.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            Debug.Log("==> Calling AttachCurrentThread");
            int result = AndroidJNI.AttachCurrentThread();
            Debug.Log("==> Calling startActivity" );
            currentActivity.Call("startActivity", intentObject);
            Debug.Log("==> Done!");
        }));
    }

    private void onFileSaved(int workerId, string filepath) {
        // Clearing progress hides the processing panel on the next Update and allows another share
        // request.
        progress = null;
        isProcessingGif = false;
        readyToShare = true;
    }

    private void onFileSaveProgress(int workerId, float progress) {
        this.progress = progress;
    }

    private void onPreProcessingDone() {
        
    }
}
