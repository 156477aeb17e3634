/*
 * Drives the tutorial scene. Start makes the camera follow the train and forces a garbage
 * collection after the first frame. onStartTrain is a small state machine, and slowDown and
 * speedUp scale the train and vehicle speeds by three. end hides the text, drops the camera and
 * then loads level select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed class TutorialController : MonoBehaviour {
    [SerializeField] private Train train;
    [SerializeField] private Car vehicle;
    [SerializeField] private Fade handFade;
    [SerializeField] private Text tutorialText;
    [SerializeField] private AudioSource music;

    /// <summary>
    /// Set to running in Start. onStartTrain moves it from waiting to running or from slowed to
    /// stopped, and only slowDown sets slowed.
    /// </summary>
    private State state;

    // Use this for initialization
    void Start() {
        state = State.running;
        Camera.main.GetComponent<CameraHandler>().startFollowing(train.gameObject, float.MaxValue, true);
        // Ei tiedä miksi GC ei perinteisesti collectaa tätä ajoissa, mutta käynnistetään se nyt vähän väkipakolla.
        StartCoroutine(collectGarbage());
    }

    private IEnumerator collectGarbage() {
        // Waits until the end of the first frame, after it has rendered, before forcing the
        // collection.
        yield return new WaitForEndOfFrame();
        GC.Collect();
    }

    public void onStartTrain() {
        if (state == State.waiting) {
            vehicle.stopped = false;
            state = State.running;
        } else if (state == State.slowed) {
            state = State.stopped;
            tutorialText.GetComponent<Fade>().fadeOut();
            speedUp();
            // Two seconds later the hand and the "tap again" hint appear only if the train is
            // still stopped; if it was started meanwhile, nothing is shown.
            Dispatch.after(this, 2, () => {
                if (train.stopped) {
                    handFade.fadeIn();
                    tutorialText.text = Data.data().localizedString("intro tap again");
                    tutorialText.GetComponent<Fade>().fadeIn();
                }
            });
        } else if (state == State.stopped) {
            // Mahdollistaa basic jee refresh -stopin.
            tutorialText.GetComponent<Fade>().fadeOut();
        }
    }

    public void slowDown() {
        // Dividing here and multiplying by the same 3 in speedUp lets a slowDown then speedUp pair
        // restore both speeds, e.g. 6 → 2 → 6.
        train.speed /= 3;
        vehicle.speed /= 3;
        state = State.slowed;
    }

    public void speedUp() {
        train.speed *= 3;
        vehicle.speed *= 3;
    }

    public void hideText() {
        tutorialText.GetComponent<Fade>().fadeOut();
    }

    public void showText(string text) {
        tutorialText.text = Data.data().localizedString(text);
        tutorialText.GetComponent<Fade>().fadeIn();
    }

    public void setCameraFocus(GameObject target) {
        Camera.main.GetComponent<CameraHandler>().following = target;
    }

    public void end() {

        // The camera drop runs at 2 seconds and the scene load at 3, which gives the drop one
        // second before Level select replaces the scene.
        Dispatch.after(this, 2, () => {
            hideText();
            Camera.main.GetComponent<CameraHandler>().following = null;
            Camera.main.transform.parent.GetComponent<DropIn3D>().perform();
        });

        Dispatch.after(this, 3, () => {
            SceneManager.LoadScene("Level select");
        });
    }

    enum State {
        waiting,
        running,
        slowed,
        stopped
    }
}
