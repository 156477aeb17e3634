/*
 * Fades a UI element's CanvasGroup alpha in along an ease-in-out curve, on a perform call or
 * automatically on Start or OnEnable. perform records a start time, possibly in the future, and
 * Update recomputes alpha from it until the duration has passed.
 */
using UnityEngine;

/// <summary>
/// Moves an element into place, with an animation curve to make it look nicer.
/// </summary>
public class DropIn : MonoBehaviour {
    private enum Trigger {
        None,
        Start,
        OnEnable
    }

    [SerializeField]
    private float duration = 0.5f;

    [SerializeField]
    private Trigger trigger;

    [SerializeField]
    private float delay;

    /// <summary>
    /// Null when no fade is running; otherwise the level time at which the fade begins.
    /// </summary>
    private float? startTime;
    private Vector3 startPosition;
    private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;

    private void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        rectTransform = GetComponent<RectTransform>();
    }
    
    private void Start() {
        startPosition = rectTransform.localPosition;

        if (trigger == Trigger.Start) {
            perform(delay);
        }
    }

    private void OnEnable() {
        if (trigger == Trigger.OnEnable) {
            perform(delay);
        }
    }

    private void Update() {
        if (startTime != null) {
            updateFade((float) startTime);
        }
    }

    private void updateFade(float time) {
        // Once the duration has elapsed the fade stops, and alpha keeps the value from its last
        // running frame.
        if (time + duration < Time.timeSinceLevelLoad) {
            startTime = null;
            return;
        }

        // Before a delayed start the elapsed time clamps to zero, so alpha holds at 0; with
        // duration 0.5, 0.25 s in gives curve(0.5) = 0.5.
        time = Mathf.Max(Time.timeSinceLevelLoad - time, 0);
        float c = curve.Evaluate(time / duration);

        canvasGroup.alpha = c;
    }

    private void updatePosition(float time) {
        time = Mathf.Max(Time.timeSinceLevelLoad - time, 0);
        float c = curve.Evaluate(time / duration);

        rectTransform.localPosition = startPosition - new Vector3(0, 100 - c * 100, 0);
    }

    public void perform(float delay = 0) {
        startTime = Time.timeSinceLevelLoad + delay;
        updateFade((float) startTime);
    }
}
