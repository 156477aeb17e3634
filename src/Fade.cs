/*
 * Fades a CanvasGroup's alpha in or out along an ease-in-out curve, automatically on Start or
 * OnEnable or on request. perform sets the direction and a start time, and Update advances alpha
 * each frame. When the duration ends, alpha snaps to 0 or 1, and a faded-out object can deactivate
 * itself.
 */
using UnityEngine;

/// <summary>
/// Fades in/out an element in a specific duration with an animation curve.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Fade : MonoBehaviour {
    private enum Trigger {
        None,
        Start,
        OnEnable
    }

    [SerializeField]
    public float duration = 0.5f;

    [SerializeField]
    private Trigger trigger;

    [SerializeField]
    private float delay;

    [SerializeField]
    private bool startsInverse;

    private float? startTime;
    private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private CanvasGroup _canvasGroup;

    public bool disableOnFadeOut = false;

    private bool inverse = false;

    private CanvasGroup canvasGroup {
        get {
            // Looked up on first use, so calls into perform never depend on an earlier lifecycle
            // step.
            if (_canvasGroup == null) {
                _canvasGroup = GetComponent<CanvasGroup>();
            }

            return _canvasGroup;
        }
    }

    private void Awake() {
        
    }

    private void Start() {
        if (trigger == Trigger.Start) {
            perform(delay, startsInverse);
        }
    }

    private void OnEnable() {
        if (trigger == Trigger.OnEnable) {
            perform(delay, startsInverse);
        }
    }

    private void Update() {
        if (startTime != null) {
            updateFade((float) startTime);
        }
    }

    private void updateFade(float time) {
        if (time + duration < Time.timeSinceLevelLoad) {
            startTime = null;
            canvasGroup.alpha = inverse ? 0 : 1;

            // Once deactivated, an OnEnable trigger replays the fade when the object is shown
            // again.
            if (inverse && disableOnFadeOut) {
                gameObject.SetActive(false);
            }

            return;
        }

        time = Mathf.Max(Time.timeSinceLevelLoad - time, 0);
        float c = curve.Evaluate(time / duration);
        // For a fade-out the curve is mirrored: with duration 0.5, 0.125 s in gives 1 -
        // curve(0.25), about 1 - 0.156 = 0.84.
        if (inverse) {
            c = 1 - c;
        }

        canvasGroup.alpha = c;
    }

    public void fadeIn() {
        perform(0, false);
    }

    public void fadeOut() {
        perform(0, true);
    }

    public void perform(float delay = 0, bool inverse = false) {
        // A request toward the alpha the group already has is ignored, leaving any running fade
        // untouched.
        if (inverse && canvasGroup.alpha == 0) {
            return;
        }

        if (!inverse && canvasGroup.alpha == 1) {
            return;
        }

        this.inverse = inverse;
        startTime = Time.timeSinceLevelLoad + delay;
        updateFade((float) startTime);
    }
}
