/*
 * Builds the level-select overlay for one world and runs its animations. Setup makes one button
 * per level cube and a row of dots for each path that leads out of a level with a nonzero status;
 * each button and dot is fixed to its 3D object with a FloatingUI. After the buttons pop in one by
 * one, a level is selected: the suggested one, or, if a level was just completed, the next level
 * once animatePath has counted its hats and popped its dots. The visible flag, set by animateIn
 * and cleared by animateOut, decides whether a button can still be selected. startFadeout and
 * animateOut dim and remove the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelsPanel : MonoBehaviour {

    public Image overlay;
    public Image levelsOverlay;
    public AudioSource music;
    public WorldController worldController;

    /// <summary>
    /// Used to make a level's button only when the buttons pool is empty.
    /// </summary>
    [SerializeField]
    private GameObject buttonPrefab;
    [SerializeField]
    private GameObject pathPointPrefab;

    /// <summary>
    /// Set by startFadeout; while it is set, Update fades the music and scales the buttons from
    /// this time on.
    /// </summary>
    private float? fadeStartTime;

    /// <summary>
    /// Same order as world.levelCubes: level cube k sits at index k, and path levels n map to index
    /// n - 1.
    /// </summary>
    private LevelButton[] levelButtons;
    public LevelButton selectedButton;

    private AudioSource audioSource;

    [SerializeField]
    private AudioClip hat1Sound;
    [SerializeField]
    private AudioClip hat2Sound;
    [SerializeField]
    private AudioClip hat3Sound;
    [SerializeField]
    private AudioClip boopSound;

    /// <summary>
    /// Pool of ready button objects; createButtonForLevel takes from the front before it
    /// instantiates a new one.
    /// </summary>
    public List<GameObject> buttons;

    /// <summary>
    /// When set, selectSuggestedLevel does nothing, so the selection has to come from other code.
    /// </summary>
    public bool dontSelectButton;
    /// <summary>
    /// Set by Setup when a path leads out of the level just completed; animateInRoutine then leaves
    /// the selection to animatePath.
    /// </summary>
    private bool showsLevelCompleteAnimation;
    /// <summary>
    /// Set by animateInRoutine and cleared by animateOut; while false, selectButton ignores any
    /// non-null button.
    /// </summary>
    private bool visible;

	void Awake() {
		audioSource = GetComponent<AudioSource> ();
	}

    /// <summary>
    /// Must run before animateIn, because every animation here walks levelButtons.
    /// </summary>
    public void Setup(LevelSelectWorld world) {
        string justCompletedLevelId = Data.data().justCompletedLevel;

        var levelCubes = world.levelCubes;
        int levelCount = levelCubes.Length;
        levelButtons = new LevelButton[levelCount];
        for (int level = 0; level < levelCount; ++level) {
            var cube = levelCubes[level];
            var levelButton = createButtonForLevel(cube);
            levelButton.transform.SetParent(transform, false);
            levelButton.didSelect = selectButton;
            levelButton.didEnter = enterLevel;
            levelButton.didEnterHard = enterLevelHardMode;
            levelButtons[level] = levelButton;
        }

        foreach(LevelSelectPath path in world.paths) {
            // Path levels count from 1 and 0 means no level: levelFrom 3 gives levelCubes[2], and
            // levelFrom 0 gives null.
            string fromLevelId = path.levelFrom == 0 ? null : world.levelCubes[path.levelFrom - 1].name;
            string toLevelId = path.levelTo == 0 ? null : world.levelCubes[path.levelTo - 1].name;

            // A path whose levelFrom is 0 has no level to complete, so it never waits.
            bool isWaitingToBeCompleted = fromLevelId != null && fromLevelId == justCompletedLevelId;
            if (isWaitingToBeCompleted) {
                showsLevelCompleteAnimation = true;
                // Cleared at once, so the completion animation plays only on this first Setup
                // after the level is done.
                Data.data().justCompletedLevel = null;
            }

            // A path with no from-level counts as 1, so its dots are always drawn; a path out of a
            // level whose status is 0 or less gets no dots.
            int completedStars = fromLevelId == null ? 1 : Data.data().statusForLevel(fromLevelId);
            if (completedStars <= 0) continue;

            var points = path.points;
            int pointCount = path.points.Length;
            var pointImages = new Image[pointCount];
            for (int i = 0; i < pointCount; ++i) {
                var point = points[i];
                var image = createImageForPathPoint(point);
                image.transform.SetParent(transform, false);
                pointImages[i] = image;
            }

            // since the images were loaded and animate-positioned,
            // now draw the level path just for "animation":
            if (isWaitingToBeCompleted) {
                // isWaitingToBeCompleted already requires a from-level, so levelFrom is at least 1
                // here and the index is valid.
                LevelButton fromButton = levelButtons[path.levelFrom - 1];
                LevelButton toButton = path.levelTo == 0 ? null : levelButtons[path.levelTo - 1];
                // A next level that cannot be entered is treated as no next level, so the
                // animation ends by selecting the suggested level.
                if (toButton != null && !worldController.levelAccessible(toLevelId)) {
                    toButton = null;
                }
				LevelSelectCube fromCube = path.levelFrom == 0 ? null : world.levelCubes[path.levelFrom - 1];
				StartCoroutine(animatePath(fromButton, completedStars, pointImages, toButton, fromCube));
            }
        }

        // Put after the new buttons and dots so the overlay draws over them.
        levelsOverlay.transform.SetAsLastSibling();

        animateIn();
    }

    void Update() {
        if (fadeStartTime != null) {
            // The fraction grows by 0.5 each second: 1 s into the fade the music is at 0.5 volume
            // and the buttons at 1.4 scale; at 2 s they reach 0 and 1.8.
            float passedFraction = Mathf.Abs(fadeStartTime.Value - Time.timeSinceLevelLoad) / 2f;
            music.volume = 1f - passedFraction;
            foreach (var l in levelButtons) {
                l.transform.localScale = new Vector3(1f + passedFraction * 0.8f, 1f + passedFraction * 0.8f);
            }
        }
    }

    void enterLevel(LevelButton button) {
        LevelSelectUI ui = transform.parent.GetComponent<LevelSelectUI>();
        ui.enterLevel(button.LevelData, false);
    }

    void enterLevelHardMode(LevelButton button) {
        LevelSelectUI ui = transform.parent.GetComponent<LevelSelectUI>();
        ui.enterLevel(button.LevelData, true);
    }

    public void startFadeout() {
        // Once it is a raycast target and the last sibling, the overlay catches the clicks that
        // would reach the buttons.
        levelsOverlay.raycastTarget = true;
        levelsOverlay.transform.SetAsLastSibling();
        overlay.color = Color.black;
        overlay.canvasRenderer.SetAlpha(0.01f);
        // The dark overlay fades in over 2 s; the levels overlay starts 1 s later and fades for 1
        // s, so both are fully black at about 2 s.
        overlay.CrossFadeAlpha(1f, 2f, false);
        Dispatch.after(this, 1f, () => {
            levelsOverlay.color = Color.black;
            levelsOverlay.canvasRenderer.SetAlpha(0.01f);
            levelsOverlay.CrossFadeAlpha(1f, 1f, false);
        });
        fadeStartTime = Time.timeSinceLevelLoad;
    }

    public void animateIn() {
        StartCoroutine(animateInRoutine());
    }

    /// <summary>
    /// The buttons start 0.15 s apart with a boop each. With 5 buttons the loop takes 0.75 s, and
    /// with no completion animation the suggested level is selected at 0.9 s.
    /// </summary>
    IEnumerator animateInRoutine() {

        visible = true;

        audioSource.clip = boopSound;

        for (int i = 0; i < levelButtons.Length; i++) {
            var levelButton = levelButtons[i];
            levelButton.animateIn(0);
            audioSource.Play();
            yield return new WaitForSeconds(0.15f);
        }

        if (!showsLevelCompleteAnimation) {
            yield return new WaitForSeconds(0.15f);
            // visible is checked again because animateOut may have run during the waits.
            if (selectedButton == null && visible) {
                selectSuggestedLevel();
            }
        }
    }

    void selectSuggestedLevel() {
        if (dontSelectButton) {
            // select from the outside...
            return;
        }

        // If the suggested level has no button in this panel, nothing gets selected.
        var levelIds = levelButtons.Select(button => button.LevelData.levelId).ToArray();
        var suggestedLevel = worldController.suggestedLevelInLevels(levelIds);
        if (suggestedLevel != null) {
            // find the button for this level
            foreach (var lb in levelButtons) {
                if (lb.LevelData.levelId == suggestedLevel.levelId) {
                    selectButton(lb);
                    return;
                }
            }
        }
    }

    public void animateOut() {
        // Clearing visible stops a pending animateInRoutine, and any later selectButton call, from
        // selecting a button while the panel leaves.
        visible = false;
        for (int i = 0; i < levelButtons.Length; i++) {
            var levelButton = levelButtons[i];
            levelButton.animateOut();
        }
        // The 1 s delay lets the buttons finish animating out before the panel and its children
        // are destroyed.
        Dispatch.after(this, 1f, () => {
            Destroy(gameObject); 
        });
	}

    LevelButton createButtonForLevel(LevelSelectCube cube) {
        GameObject button;
        // Pooled objects are taken from the front of the list.
        if (buttons.Count > 0) {
            button = buttons[0];
            buttons.RemoveAt(0);
        } else
            button = Instantiate(buttonPrefab);

        LevelButton levelButton = button.GetComponent<LevelButton>();
        var level = worldController.levelForId(cube.name);
        levelButton.setData(level);

        int rating = Data.data().statusForLevel(cube.name);
        bool accessible = worldController.levelAccessible(cube.name);
        levelButton.setRating(rating, accessible);
        
        // The button follows its level cube on screen.
        var floatingUI = button.AddComponent<FloatingUI>();
        floatingUI.attachedTo = cube.gameObject;
        return levelButton;
    }

    Image createImageForPathPoint(LevelSelectPathPoint point) {
        GameObject dot = Instantiate(pathPointPrefab);
        Image image = dot.GetComponent<Image>();

        var floatingUI = dot.AddComponent<FloatingUI>();
        floatingUI.attachedTo = point.gameObject;
        return image;
    }

    public void removeButton(LevelButton button) {
        // Once the last button is removed, the whole panel is destroyed.
        levelButtons = levelButtons.Where(b => b != button).ToArray();
        Destroy(button.gameObject);
        if (levelButtons.Count() == 0) {
            Destroy(gameObject);
        }
    }

    public void selectButton(LevelButton button) {
        // Selecting the button that is already selected is a no-op, so setSelected and the finger
        // hint don't run again.
        if (button == selectedButton) {
            return;
        }

        // A null button still passes while hidden, so the selection can be cleared at any time.
        if (button != null && !visible) {
            return;
        }

        if (selectedButton != null) {
            selectedButton.setSelected(false);
        }
        selectedButton = button;

        if (selectedButton != null) {
            selectedButton.transform.SetAsLastSibling();
            selectedButton.setSelected(true);
            // The finger hint appears only once, on the first selection ever, because the
            // preference stays set.
            if (!Preferences.levelSelectFingerShown) {
                Preferences.levelSelectFingerShown = true;
                selectedButton.showFinger();
            }
        }
    }

    /// <summary>
    /// Replays a level completion. The from-button drops to 0 hats, the dots shrink to nothing and
    /// the next button shows 0 and locked. After 1 s the hats are added back at 0.3 s intervals.
    /// After another 0.5 s the dots pop at 0.1 s intervals, then the next button unlocks and is
    /// selected 0.5 s later. With 3 hats and 4 dots that takes 1 + 0.9 + 0.5 + 0.4 + 0.5 = 3.3 s.
    /// </summary>
    IEnumerator animatePath(LevelButton fromButton, int rating, Image[] points, LevelButton toButton, LevelSelectCube fromCube) {

        fromButton.setRating(0, true);

        foreach (var point in points) {
            point.transform.localScale = Vector3.zero;
        }
        if (toButton != null) {
            toButton.setRating(0, false);
        }

        yield return new WaitForSeconds(1.0f);

        for (int hat = 0; hat < rating; hat++) {
            // A rating above 3 hits no case, so it keeps the clip from the step before, hat3Sound.
            switch(hat) {
            case 0: audioSource.clip = hat1Sound; break;
            case 1: audioSource.clip = hat2Sound; break;
            case 2: audioSource.clip = hat3Sound; break;
            }
            audioSource.Play();
            fromButton.setRating(hat + 1, true);
            fromButton.animateIn();
			// A Unity object in a bool test is false when it is null or destroyed.
			if (fromCube) {
				fromCube.starBurst ();
			}
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(0.5f);

        audioSource.clip = boopSound;

        for (int i = 0; i < points.Length; ++i) {
            var point = points[i];
            point.GetComponent<Pop>().perform();
            audioSource.Play();
            yield return new WaitForSeconds(0.1f);
        }

        if (toButton != null) {
            toButton.setRating(0, true);
            toButton.animateIn();
            audioSource.Play();
            yield return new WaitForSeconds(0.5f);
            selectButton(toButton);
        } else {
            selectSuggestedLevel();
		}
	}


}
