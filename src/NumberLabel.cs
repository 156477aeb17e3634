/*
 * Shows an integer in a Text, optionally with a + or - sign label and blank at zero.
 * setValueAnimated counts from the value now shown to the new value; Update moves the count each
 * frame and plays a counting sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(Text))]
public class NumberLabel : MonoBehaviour {

	Text text;

	int value;

    struct Animation {
        internal float start;
        internal float duration;
        internal int from;
        internal int to;
            
        public int valueAtTime(float time) {
            // The value change per second: going from 0 to 100 over 2 seconds gives 50 per second.
            float perSecond = (to - from) / duration;
            int value = from + Mathf.RoundToInt(perSecond * (Time.timeSinceLevelLoad - start));
            return value;
        }

        public bool isDoneAtTime(float time) {
            // The count runs for duration seconds and then snaps to to.
            return time > start + duration;
        }

    }

    Animation? animation;

    [SerializeField]
    bool hideAtZero;
    [SerializeField]
    Text signLabel;

    public AudioSource countingSound;

	void Awake() {
		text = GetComponent<Text> ();

        updateValue();
    }

	public void setValue(int value) {
        this.value = value;
        updateValue();
    }

    public void setValueAnimated(int value, float duration = 1f) {
        var animation = new Animation();
        // Starts from whatever value is showing now, so a new count during a running one carries
        // on from where it stands.
        animation.from = this.value;
        animation.to = value;
        animation.start = Time.timeSinceLevelLoad;
        animation.duration = duration;
        this.animation = animation;
	}

	void Update() {
        if (animation != null) {
            var animation = this.animation.Value;
            if (animation.isDoneAtTime(Time.timeSinceLevelLoad)) {
                this.value = animation.to;
                this.animation = null;
            } else {
                this.value = animation.valueAtTime(Time.timeSinceLevelLoad);
            }
            updateValue();
			if (countingSound != null) {
				// Restarts the sound once it is more than 0.05 s in, so a short tick repeats while
				// the count runs.
				if (!countingSound.isPlaying || countingSound.time > 0.05f) {
					countingSound.Play ();
				}
			}
        }
    }

    void updateValue() {
        if (hideAtZero && value == 0) {
            text.text = string.Empty;
            if (signLabel != null) {
                signLabel.text = string.Empty;
            }
        } else {
            // N0 adds the culture's group separators and no decimals.
            text.text = value.ToString("N0");
            if (signLabel != null) {
                // Zero gets "+" when it is not hidden.
                signLabel.text = value < 0 ? "-" : "+";
            }
        }
    }

}
