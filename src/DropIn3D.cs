/*
 * Slides an object vertically in world space along an editor-set curve, starting on Start,
 * OnEnable or a perform call. perform stores the start time and curve choice, and Update
 * recomputes the position from the start position captured in Awake until the duration runs out.
 */
using UnityEngine;

/// <summary>
/// Moves an element into place, with an animation curve to make it look nicer.
/// </summary>
public class DropIn3D : MonoBehaviour {
    private enum Trigger {
        None,
        Start,
        OnEnable
    }

    public float duration = 0.5f;

    public float amount = 100;

    [SerializeField]
    private bool towardsZero = true;

    [SerializeField]
    private Trigger trigger;

    public float delay;

    [SerializeField]
    private bool inverse;

    private float? startTime;
    private Vector3 startPosition;

    [SerializeField]
    private AnimationCurve curve;

    [SerializeField]
    private AnimationCurve inverseCurve;

    private Transform transform;

    private void Awake() {
        transform = GetComponent<Transform>();
        // Taken here, before an OnEnable trigger moves the element.
        startPosition = transform.position;
    }

    private void Start() {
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
            updatePosition((float) startTime);
        }
    }

    /// <summary>
    /// After the duration the method returns without moving, so the object stays where its final
    /// frame put it; Update keeps calling it because startTime is not cleared.
    /// </summary>
    private void updatePosition(float time) {
        if (time + duration < Time.timeSinceLevelLoad) {
            return;
        }

        time = Mathf.Max(Time.timeSinceLevelLoad - time, 0);
        float c;

        if (inverse) {
            c = inverseCurve.Evaluate(time / duration);
        } else {
            c = curve.Evaluate(time / duration);
        }

        // With towardsZero the offset shrinks from amount to 0: amount 100 and c 0.25 place the
        // object 75 above its start. Otherwise it rises from the start to amount above it.
        if (towardsZero) {
            transform.position = startPosition + new Vector3(0, amount - c * amount, 0);            
        } else {
            transform.position = startPosition + new Vector3(0, c * amount, 0);
        }

    }

    public void perform(float delay = 0, bool inverse = false) {
        // Each call overwrites the serialized inverse flag, so the automatic triggers always play
        // the normal curve.
        this.inverse = inverse;
        startTime = Time.timeSinceLevelLoad + delay;
        updatePosition((float) startTime);
    }
}
