/*
 * When timeElapsed changes, sets the green clock's start to it and raises the yellow and red
 * starts to at least it, never lowering them; each Clock then rebuilds in its own Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClockParent : MonoBehaviour
{
    public Clock greenClock;
    public Clock yellowClock;
    public Clock redClock;
    private float _timeElapsed;
    [Range(0f, 1f)]
    public float timeElapsed;

    private void Update()
    {
        if (timeElapsed != _timeElapsed)
        {
            _timeElapsed = timeElapsed;

            greenClock.start = timeElapsed;
            yellowClock.start = Mathf.Max(timeElapsed, yellowClock.start);
            redClock.start = Mathf.Max(timeElapsed, redClock.start);
        }
    }
}
