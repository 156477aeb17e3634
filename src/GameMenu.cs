/*
 * Runs the in-game HUD: coin and earned-coin counters, a passenger count against its target and a
 * countdown clock with colored segments. Setters store new values, and most return at once while
 * the menu is inactive, so those updates are lost. The passenger label catches up one step per
 * frame in Update, and changed values set off a spinning icon. Time is shown in whole seconds,
 * turning yellow under 20 remaining and red, with a sound and pop, under 10.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {
    [SerializeField]
    private ShowHide showHide;

    [SerializeField]
    private AudioSource countdownSound;

    [SerializeField]
    private NumberLabel coinsLabel;

    [SerializeField]
    private NumberLabel earnedCoinsLabel;

    public ClockParent countdown;

    [SerializeField]
    private Text timeLabel;

    [SerializeField]
    private Text timeSLabel;

    [SerializeField]
    private Text countLabel;

    [SerializeField]
    private Button pauseButton;

    [SerializeField]
    private AudioSource coin;

    [SerializeField]
    private FastSpin spinningPassenger;

    [SerializeField]
    private FastSpin spinningCoin;

    public Move moveStats;

    private int passengerTarget;

    [HideInInspector]
    public int passengers;
    /// <summary>
    /// Count currently shown in the label; it moves one per frame toward passengers.
    /// </summary>
    private int displayedPassengers;

    [HideInInspector]
    public int coins;

    [HideInInspector]
    public int earnedCoins;

    private float timeLimit;
    private float timeElapsed;
    /// <summary>
    /// Last whole-second value written, so the label is redrawn only when the second changes.
    /// </summary>
    private int lastDisplayedTime;

    private float? displayedTimeElapsed;

    [HideInInspector]
    public int PassengerTarget { get => passengerTarget; set { passengerTarget = value; updatePassengersLabel(); } }

    private void Start() {
        // The ShowHide is looked up on this object at start, replacing the field's serialized
        // value.
        showHide = GetComponent<ShowHide>();
        updatePassengersLabel();
        coinsLabel.countingSound = coin;
    }

    /// <summary>
    /// Each call adds another listener to the pause button.
    /// </summary>
    public void onPause(UnityEngine.Events.UnityAction action) {
        pauseButton.onClick.AddListener(action);
    }

    public void setPassengers(int passengers, bool animated = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        bool didSpin = passengers != this.passengers;
        this.passengers = passengers;

        if (!animated) {
            // One below the target makes the next Update step onto it and redraw the label, so an
            // unanimated change shows within a frame.
            displayedPassengers = passengers - 1;
        } else if (didSpin) {
            spinningPassenger.startSpinning();
        }
    }

    public void setCoins(int coins, bool animated = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        this.coins = coins;

        if (animated) {
            coinsLabel.setValueAnimated(coins);
        } else {
            coinsLabel.setValue(coins);
        }
        
    }

    public void setEarnedCoins(int coins, bool animated = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        bool didSpin = coins != earnedCoins;
        earnedCoins = coins;

        if (animated) {
            earnedCoinsLabel.setValueAnimated(coins);
            if (didSpin) {
                spinningCoin.startSpinning();
            }
            
        } else {
            earnedCoinsLabel.setValue(coins);
        }

    }

    public void hide() {
        if (!gameObject.activeSelf) {
            return;
        }

        showHide.hide(animated: false);
    }

    public void setTime(float limit, float elapsed) {
        if (!gameObject.activeSelf) {
            return;
        }

        // Clock segments are recomputed only when the limit differs from the stored one: a
        // 60-second limit gives green 0 to 0.667, yellow 0.667 to 0.833 and red 0.833 to 1.
        if (limit != timeLimit) {
            var greenStart = 0f;
            var greenEnd = 1f / limit * (limit - 20);

            var yellowStart = 1 / limit * (limit - 20);
            var yellowEnd = 1f / limit * (limit - 10);

            var redStart = yellowEnd;
            var redEnd = 1f;

            countdown.greenClock.start = greenStart;
            countdown.greenClock.end = greenEnd;

            countdown.yellowClock.start = yellowStart;
            countdown.yellowClock.end = yellowEnd;

            countdown.redClock.start = redStart;
            countdown.redClock.end = redEnd;
        }

        if (displayedTimeElapsed == null) {
            timeLimit = limit;
            timeElapsed = elapsed;
            updateTimeDisplay(timeLimit, timeElapsed);

        }
    }

    private void updateTimeDisplay(float limit, float elapsed, bool updateColor = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        // Remaining whole seconds are computed after flooring the elapsed time: limit 60 and
        // elapsed 51.7 give 9, and the result never drops below 0.
        int time = (int) Math.Max(limit - (int) elapsed, 0);

        if (time == lastDisplayedTime) {
            return;
        }

        timeLabel.text = time.ToString();

        if (updateColor) {
            // The color test uses unfloored time, so 8.3 s left counts as red; in the red zone
            // each newly shown second replays the sound and pops the clock.
            if (limit - elapsed < 10) {
                timeLabel.color = Color.red;
                timeSLabel.color = Color.red;
                countdownSound.Play();
                countdown.GetComponent<Pop>().perform();
            } else if (limit - elapsed < 20) {
                timeLabel.color = Color.yellow;
                timeSLabel.color = Color.yellow;
            }
        }

        // The clock gets elapsed time as a fraction of the limit, with 51.7 of 60 giving about
        // 0.86.
        countdown.timeElapsed = elapsed / limit;
        lastDisplayedTime = time;
    }

    private void updatePassengersLabel() {
        if (!gameObject.activeSelf) {
            return;
        }

        countLabel.text = displayedPassengers + "/" + passengerTarget;
    }

    private void Update() {
        if (!gameObject.activeSelf) {
            return;
        }

        if (displayedTimeElapsed != null && (int) timeElapsed != (int) displayedTimeElapsed) {
            displayedTimeElapsed += (timeElapsed > displayedTimeElapsed ? 1 : -1);
            updateTimeDisplay(timeLimit, (float) displayedTimeElapsed, false);
        }

        if (passengers != displayedPassengers) {
            // Because the count steps one per frame, a change from 3 to 7 passengers takes four
            // frames to show.
            displayedPassengers += (passengers > displayedPassengers ? 1 : -1);
            updatePassengersLabel();
        }
    }
}
