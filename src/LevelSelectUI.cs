/*
 * Drives the world map scene. On start it resets per-run settings and picks a world to focus: a
 * newly completed world, a world whose rating has risen, or the saved selection. It then drops the
 * worlds in and schedules camera moves and celebrations with Dispatch.after. Tapping a world
 * either enters it, which builds a LevelsPanel and locks camera movement, or highlights it with an
 * unlock button whose click spends coins. currentWorld (entered) and selectedWorld (highlighted)
 * are kept apart: entering clears any highlight, and exitWorld clears the entered world and the
 * saved selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

public class LevelSelectUI : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> buttons;
    [SerializeField]
    private Firework[] firework;
    [SerializeField]
    private WorldController worldController;
    [SerializeField]
    private AudioSource cheering;
    [SerializeField]
    private Text worldCompleteTitleLabel;
    [SerializeField]
    private Text worldCompleteSubtitleLabel;

    public Button worldButton;
    public Button depotButton;
    public Button settingsButton;
    public GameObject levelsPanelPrefab;
    public AudioSource music;
    public NumberLabel coinsLabel;
    public GameObject coinsPanel;
    public RegionUnlockButton regionUnlockButton;
    public GameObject worldCompleteScreen;
    public TrophyScreen trophyScreen;

    /// <summary>
    /// The world whose levels panel is open; null while the map is free to move.
    /// </summary>
    private LevelSelectWorld currentWorld;
    private LevelsPanel levelsPanel;

    private InputHandler inputHandler;
    private CameraHandler cameraHandler;

    /// <summary>
    /// A world highlighted through its selectAction, which shows a region unlock button; separate
    /// from currentWorld.
    /// </summary>
    private LevelSelectWorld selectedWorld;


    void Start()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.antiAliasing = 0;

        Time.timeScale = 1;
        // The hard flag is cleared here on every map load and set again only by loadLevel just
        // before a level activates.
        Data.data().nextLevelHard = false;

        // A missing value counts as a fresh launch; storing false makes later loads of this scene
        // skip the full intro.
        bool justStarted = Preferences.justStarted ?? true;
        Preferences.justStarted = false;

        inputHandler = Camera.main.GetComponent<InputHandler>();
        cameraHandler = Camera.main.GetComponent<CameraHandler>();

        worldButton.onClick.AddListener(exitWorld);
        worldButton.gameObject.SetActive(false);

        TracksManager tm = GetComponent<TracksManager>();
        tm.connectAllTracks();

        string worldToSelect = Preferences.selectedWorld;

        // Completing a world takes priority: the trophy check below runs only when no newly
        // completed world is found.
        string completedWorldId = checkForCompletedWorld();
        Data.data().completedWorldId = completedWorldId;

        bool showingCelebration = false;

        float delay;
        if (completedWorldId != null)
        {
            worldToSelect = completedWorldId;

            // The world number is the last character of its id, so "World 3" gives 3 and trophy
            // index 2.
            int worldId = int.Parse(completedWorldId.Last().ToString());
            int rating = worldController.ratingForWorld(worldId, Data.data());
            trophyScreen.setupTrophy(worldId - 1, rating);

            worldCompleteTitleLabel.text = trophyScreen.trophyName(rating, (worldId - 1));
            worldCompleteSubtitleLabel.text = trophyScreen.trophyDescriptionForRating(rating);

            Preferences.setRatingForWorld(worldId, rating);
        }
        else
        {
            int worldId;
            int rating;
            LevelSelectWorld worldWithTrophy = checkForTrophy(out worldId, out rating);
            if (worldWithTrophy != null)
            {
                showingCelebration = true;
                worldToSelect = worldWithTrophy.name;

                Preferences.setRatingForWorld(worldId, rating);

                Dispatch.after(this, 1.0f, () =>
                {
                    cheering.Play();
                    trophyScreen.showTrophy(worldId - 1, rating);
                });
            }
        }
        // The stagger starts at 0.2 s when a world will be focused; with none, three worlds drop
        // at 0, 0.2 and 0.4 s.
        delay = worldToSelect != null ? 0.2f : 0f;

        // Sorting by object name makes the drop-in order follow the world names, not the scene
        // hierarchy.
        var worlds = (from x in FindObjectsOfType<LevelSelectWorld>() orderby x.gameObject.name select x);
        foreach (LevelSelectWorld world in worlds)
        {
            world.disablePhysics();
            world.selectAction = worldSelected;
            // On a fresh launch, or with nothing to focus, every world drops in staggered; the
            // saved world is entered later instead.
            if (worldToSelect == null || justStarted)
            {
                world.dropIn.perform(delay);
                delay += 0.2f;
            }
            else if (worldToSelect == world.name)
            {
                cameraHandler.followZoom = 10.0f;

                // The camera follows a throwaway object at the world's position, so it holds there
                // until enterWorld retargets it 0.4 s later.
                GameObject fakeTarget = new GameObject();
                fakeTarget.transform.position = world.transform.position;

                cameraHandler.resetAfterFollow = true;
                cameraHandler.startFollowing(fakeTarget, float.MaxValue, true);

                LevelSelectWorld inWorld = world;
                bool isCompleted = world.name == completedWorldId;

                Dispatch.after(this, 0.4f, () =>
                {
                    enterWorld(inWorld, isCompleted);
                });

                // The focused world drops a short distance quickly, while the others fall from
                // farther over 2 s.
                world.dropIn.amount = -20;
                world.dropIn.duration = 0.5f;
                world.dropIn.perform(0);
            }
            else
            {
                world.dropIn.amount = -50;
                world.dropIn.duration = 2;
                world.dropIn.perform(delay);
                delay += 0.2f;
            }
        }

        // After a fresh launch the saved world is entered once the 2.5 s intro drop-ins have had
        // time to play.
        if (justStarted && worldToSelect != null)
        {
            LevelSelectWorld world = GameObject.Find(worldToSelect).GetComponent<LevelSelectWorld>();
            Dispatch.after(this, 2.5f, () => enterWorld(world, world.name == completedWorldId));
        }
        else if (completedWorldId == null && !showingCelebration && Data.data().worldIsCompleted("World 3"))
        {
            if (worldToSelect == "World 3" || worldToSelect == null)
            {
                if (!Data.data().worldIsUnlocked("World 2"))
                {
                    Dispatch.after(this, 3.0f, () => worldSelectedShowFinger(worlds.First(world => world.name == "World 2"), true));
                }
            }
        }

        coinsLabel.setValue(Data.data().loadCoins());

        // Asks the current Android activity to run its unityShowAd method with the map placement
        // name.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("unityShowAd", "world_map");
    }

    /// <summary>
    /// Returns the id of the first world whose levels all have a nonzero status but which is not
    /// yet marked completed. A world with no cubes counts as complete.
    /// </summary>
    private string checkForCompletedWorld()
    {
        foreach (LevelSelectWorld world in FindObjectsOfType<LevelSelectWorld>())
        {
            bool isCompleted = true;
            foreach (LevelSelectCube cube in world.levelCubes)
            {
                string levelId = cube.gameObject.name;
                int status = Data.data().statusForLevel(levelId);
                if (status == 0)
                {
                    isCompleted = false;
                    break;
                }
            }
            if (isCompleted && !Data.data().worldIsCompleted(world.worldId))
            {
                return world.worldId;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first world whose computed rating is above 1 and higher than the rating stored in
    /// Preferences; the out values are 0 when none qualifies.
    /// </summary>
    private LevelSelectWorld checkForTrophy(out int worldIdOut, out int ratingOut)
    {
        Data d = Data.data();
        foreach (LevelSelectWorld world in FindObjectsOfType<LevelSelectWorld>())
        {
            int worldId = int.Parse(world.name.Last().ToString());

            int ratingFromPrefs = Preferences.ratingForWorld(worldId);
            int rating = this.worldController.ratingForWorld(worldId, d);

            if (rating > 1 && rating > ratingFromPrefs)
            {
                worldIdOut = worldId;
                ratingOut = rating;
                return world;
            }

        }
        worldIdOut = 0;
        ratingOut = 0;
        return null;
    }

    /// <summary>
    /// The selection is saved before the same-world check, so re-entering the open world still
    /// persists it.
    /// </summary>
    public void enterWorld(LevelSelectWorld world, bool showCompleted = false)
    {
        if (world != null)
        {
            Preferences.selectedWorld = world.name;
        }
        else
        {
            Preferences.selectedWorld = null;
        }

        if (currentWorld == world)
        {
            return;
        }
        // Entering a world removes any unlock highlight and its button.
        if (selectedWorld != null)
        {
            selectedWorld.setSelected(false);
            selectedWorld = null;
        }

        if (currentWorld != null)
        {
            exitWorld();
            // exitWorld clears the saved selection, so the new world is saved again.
            Preferences.selectedWorld = world.name;
        }

        worldButton.gameObject.SetActive(true);
        worldButton.GetComponent<Pop>().perform(0);

        currentWorld = world;
        levelsPanel = Instantiate(levelsPanelPrefab).GetComponent<LevelsPanel>();
        levelsPanel.buttons = this.buttons;
        levelsPanel.dontSelectButton = showCompleted;
        levelsPanel.music = music;
        levelsPanel.transform.SetParent(transform, false);
        // Index 1 places the panel just after the first child, so it draws above that child and
        // below later siblings.
        levelsPanel.transform.SetSiblingIndex(1);
        levelsPanel.Setup(world);

        cameraHandler.following = world.gameObject;
        cameraHandler.followTime = float.MaxValue;
        cameraHandler.followZoom = 10.0f;
        cameraHandler.resetAfterFollow = true;
        inputHandler.movementEnabled = false;

        // For a completed world, input is blocked for 3 s until the completion screen appears, and
        // showWorldCompleted re-enables it 2 s after that.
        if (showCompleted)
        {
            setInteractionEnabled(false);
            Dispatch.after(this, 3.0f, () => showWorldCompleted(world));
        }
    }

    private void setInteractionEnabled(bool interactionEnabled)
    {
        GetComponent<GraphicRaycaster>().enabled = interactionEnabled;
        inputHandler.interactionEnabled = interactionEnabled;
    }

    private void worldSelected(LevelSelectWorld world)
    {
        worldSelectedShowFinger(world, false);
    }

    /// <summary>
    /// Tapping the already highlighted world does nothing; tapping another moves the highlight, and
    /// its unlock button, to the new world.
    /// </summary>
    private void worldSelectedShowFinger(LevelSelectWorld world, bool showFinger)
    {
        if (selectedWorld != null)
        {
            if (selectedWorld == world)
            {
                return;
            }
            else
            {
                selectedWorld.setSelected(false);
            }
        }
        selectedWorld = world;
        world.setSelected(true, showFinger);
    }

    public RegionUnlockButton showUnlockForRegion(LevelSelectWorld world)
    {
        RegionUnlockButton button = Instantiate(regionUnlockButton);
        button.transform.SetParent(transform, false);
        button.gameObject.AddComponent<FloatingUI>().attachedTo = world.gameObject;
        Data data = Data.data ();
        // When the price exceeds the coins, the button shows the amount flagged as unaffordable
        // and gets no click handler.
        if (data.worldAvailable(world.worldId))
        {
            int buttonAmount = data.priceForWorld(world.worldId);
            bool available = buttonAmount <= data.loadCoins();
            button.setAmount(buttonAmount, !available);
            if (available)
            {
                button.registerOnClick(() => unlockRegion(world));   
            }
        }
        else
        {
            button.setUnavailable();
        }

        // Highlighting a locked world closes any open world before the camera zooms out to 20 for
        // 1 s without resetting afterwards.
        if (selectedWorld != null)
        {
            exitWorld();
        }

        CameraHandler cameraHandler = Camera.main.GetComponent<CameraHandler>();
        cameraHandler.followZoom = 20.0f;
        cameraHandler.resetAfterFollow = false;
        cameraHandler.startFollowing(world.gameObject, 1.0f, false);

        return button;
    }

    private void unlockRegion(LevelSelectWorld world)
    {
        // Availability is checked again at click time, because the handler was registered when the
        // button was shown.
        if (!Data.data().worldAvailable(world.worldId))
        {
            return;
        }

        world.setSelected(false);
        world.setColorful();
        enterWorld(world);
        StartCoroutine(fireworks(world.transform.position, 5));

        Data data = Data.data();

        // Coins are deducted and saved before the world is marked unlocked; the label animates to
        // the new total over 1 s.
        int coins = data.loadCoins() - Data.data().priceForWorld(world.worldId);
        data.saveCoins(coins);
        coinsLabel.setValueAnimated(coins, 1.0f);

        data.setWorldUnlocked(world.worldId);
    }

    private void showWorldCompleted(LevelSelectWorld world)
    {
        worldCompleteScreen.SetActive(true);
        StartCoroutine(fireworks(world.transform.position, 20));
        Dispatch.after(this, 2.0f, () => setInteractionEnabled(true));
    }

    public void claimPrize()
    {
        SceneManager.LoadScene("Gift");
    }

    private IEnumerator fireworks(Vector3 position, int amount = 5)
    {
        cheering.Play();

        // The integer Range excludes its upper bound and is rolled again on each pass, so amount 5
        // allows 5 or 6 bursts and amount 20 allows 20 to 29.
        for (int i = 0; i < Random.Range(amount, amount + amount / 2); i++)
        {
            Firework instance = Instantiate(firework[Random.Range(0, firework.Count())]);
            // Integer Range overloads are used, so offsets are whole units from -10 to 9.
            float randomX = Random.Range(-10, 10);
            float randomZ = Random.Range(-10, 10);
            instance.transform.position = position + new Vector3(randomX, 0, randomZ);
            yield return new WaitForSeconds(0.1f + Random.Range(0.0f, 0.2f));
        }
    }

    /// <summary>
    /// The interface is hidden before the selected-button check, so it stays hidden even when no
    /// button is selected.
    /// </summary>
    public void enterLevel(Level level, bool hard = false)
    {
        //disable ui elements
        worldButton.GetComponent<Pop>().perform(0, true);
        depotButton.GetComponent<Pop>().perform(0, true);
        coinsPanel.GetComponent<Pop>().perform(0, true);
        settingsButton.GetComponent<Pop>().perform(0, true);

        LevelButton button = levelsPanel.selectedButton;
        if (button == null)
            return;

        worldButton.GetComponent<Pop>().perform(0, true);

        CameraHandler ch = Camera.main.GetComponent<CameraHandler>();
        // The camera zooms to 6 on the object the selected button floats over, for 5 s.
        ch.following = button.GetComponent<FloatingUI>().attachedTo;
        ch.followSpeed = 1.5f;
        ch.followZoom = 6.0f;
        ch.followTime = 5.0f;

        //fadeout level buttons
        levelsPanel.startFadeout();

        //load the level
        StartCoroutine(loadLevel(level.levelId, 2.0f, hard));
    }

    private IEnumerator loadLevel(string name, float delay, bool hard)
    {
        float startTime = Time.timeSinceLevelLoad;
        AsyncOperation process = SceneManager.LoadSceneAsync(name);
        // The scene loads in the background but is held back from activating until the delay has
        // passed.
        process.allowSceneActivation = false;

        while (startTime + delay > Time.timeSinceLevelLoad)
        {
            yield return new WaitForEndOfFrame();
        }

        // The hard flag is set only now, after the reset in Start, so the level that activates
        // next reads it.
        Data.data().nextLevelHard = hard;
        process.allowSceneActivation = true;
    }

    /// <summary>
    /// Clears the saved selection, hides the back button and the levels panel, releases the camera
    /// and lets the map move again.
    /// </summary>
    private void exitWorld()
    {
        Preferences.selectedWorld = null;

        if (worldButton.gameObject.activeSelf)
        {
            worldButton.GetComponent<Pop>().perform(0, true);
        }
        if (levelsPanel)
        {
            levelsPanel.animateOut();
        }
        Camera.main.GetComponent<CameraHandler>().following = null;
        currentWorld = null;
        inputHandler.movementEnabled = true;
    }

    public void goToDepot()
    {
        SceneManager.LoadScene("New depot");
    }

    public void goToSettings()
    {
        SceneManager.LoadScene("Settings");
    }

    public void sendFeedback()
    {
        Application.OpenURL("https://community.example/feedback");
    }
}
