/*
 * Moves a RectTransform's anchoredPosition from origin to target over duration seconds along
 * curve. The move can start at Start, at OnEnable or on a perform call, after a delay. A
 * targetTransform is turned into a target point one dispatch later. Update carries the move on
 * until it snaps to target.
 */
using UnityEngine;
using UnityEngine.UI;

public class Move : MonoBehaviour {

    enum Trigger {
        None,
        Start,
        OnEnable
    };

    public Vector2 origin;
    public Vector2 target;
    public RectTransform targetTransform;

    /// <summary>
    /// Seconds from start to end.
    /// </summary>
    public float duration = 0.5f;
    
    [SerializeField]
    private Trigger trigger;
    [SerializeField]
    private float delay;
    [SerializeField]
    private AnimationCurve curve;
    
    /// <summary>
    /// When the move begins; null while idle. With a delay it lies in the future.
    /// </summary>
    private float? startTime;

    private RectTransform rectTransform;

    private Vector3[] corners = new Vector3[4];

    // Taken in Awake, so that an OnEnable trigger, which runs before Start, can already move it.
    void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    void Start() {
        if (trigger == Trigger.Start) {
            perform(delay, false);
        }
    }

    void OnEnable() {
        if (trigger == Trigger.OnEnable) {
            perform(delay, false);
        }
    }

    void Update() {
        if (startTime != null) {
            updatePosition(startTime.Value);
        }
    }

    /// <summary>
    /// Finds where targetTransform's first world corner lies in the parent's local rect space,
    /// passing through screen space with the main camera.
    /// </summary>
    Vector2 calculatedTarget() {
        if (targetTransform != null) {
            // Get the corners of the image
            targetTransform.GetWorldCorners(corners);

            // Convert one of the image corners from world space to canvas local space
            Vector2 corner = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[0]);
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(),
                                                                corner, Camera.main, out pos);
            return pos;
        }
        return target;
    }

    void updatePosition(float time) {
        // Once the move is over, the object is placed exactly on target and the move stops.
        if (time + duration < Time.timeSinceLevelLoad) {
            startTime = null;
            rectTransform.anchoredPosition = target;
            return;
        }            

        // Elapsed time as a fraction of duration. During a delay it is below zero and clamped to
        // 0, so the object waits at origin; with duration 0.5, 0.25 s in gives 0.5.
        time = Mathf.Max((Time.timeSinceLevelLoad - time) / duration, 0);
        float fraction = curve.Evaluate(time);
        Vector2 position = origin + (target - origin) * fraction;
        rectTransform.anchoredPosition = position;
    }


    public void perform(float delay = 0f, bool inverse = false) {
        if (targetTransform != null) {
            // Waits briefly before reading the target's corners, then runs again with the fixed
            // point; targetTransform is cleared so the second call goes on to move.
            Dispatch.after(this, 0.01f, () => {
                target = calculatedTarget();
                targetTransform = null;
                perform(delay, inverse);
            });
            return;
        }

        // inverse swaps the ends and plays the last move backwards; a normal run starts from where
        // the object is now.
        if (inverse) {
            Vector2 temp = target;
            target = origin;
            origin = temp;
        } else {
            targetTransform = null;
            origin = rectTransform.anchoredPosition;
        }

        startTime = Time.timeSinceLevelLoad + delay;
        updatePosition(startTime.Value);
    }

}
