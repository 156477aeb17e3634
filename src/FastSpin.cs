/*
 * Rotates an object about one local axis by a per-frame angle, idling at sleepVelocity until
 * startSpinning launches a two-second burst whose speed follows the curve scaled by 50. The same
 * velocity also enlarges the object to between one and two times its starting scale.
 */
using UnityEngine;

public class FastSpin : MonoBehaviour {
    private enum Axis {
        x,y,z
    }

    [SerializeField]
    private AnimationCurve curve;

    [SerializeField]
    private float sleepVelocity;

    [SerializeField]
    private float scaleMultiplier = 0.01f;

    private float duration = 2f;
    private float speed = 50;

    private float? spinStartTime;

    [SerializeField]
    private Axis axis;

    private Vector3 initialScale;

    private void Start() {
        initialScale = transform.localScale;
    }

    public void startSpinning() {
        spinStartTime = Time.timeSinceLevelLoad;
    }

    private void Update() {
        float velocity = currentVelocity();
        transform.localEulerAngles += new Vector3(
            axis == Axis.x ? velocity : 0,
            axis == Axis.y ? velocity : 0,
            axis == Axis.z ? velocity : 0
        );

        // With the default 0.01 multiplier, velocities up to 100 keep the starting scale and 150
        // gives 1.5 times it.
        transform.localScale = initialScale * Mathf.Clamp(scaleMultiplier * velocity, 1, 2);
    }

    private float currentVelocity() {
        if (spinStartTime == null) {
            return sleepVelocity;
        }

        float s = ((float) spinStartTime);

        if (s + duration < Time.timeSinceLevelLoad) {
            return sleepVelocity;
        }

        float p = (Time.timeSinceLevelLoad - s) / duration;
        p = Mathf.Clamp(p, 0f, 1f);
        float c = curve.Evaluate(p) * speed;

        // The curve never drags the speed below the idle rate.
        return Mathf.Max(c, sleepVelocity);
    }
}
