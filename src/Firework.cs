/*
 * Drifts upward at 4 units per second in local space and destroys its object five seconds after
 * Start.
 */
using UnityEngine;

public class Firework : MonoBehaviour {
    private float startTime;

    private void Start() {
        startTime = Time.timeSinceLevelLoad;
    }

    private void Update() {
        transform.localPosition = transform.localPosition + Vector3.up * Time.deltaTime * 4;

        if (Time.timeSinceLevelLoad > startTime + 5) {
            Destroy(gameObject);
        }
    }
}
