/*
 * One sleeper in a doubly linked track graph. Awake fills empty links from sibling names of the
 * form "<name> NN", TrackConnector later joins the ends of pieces, and nextPoint lets a follower
 * keep moving forward whichever way the links point.
 */
using UnityEngine;

public class TrackPoint : MonoBehaviour
{
    private Vector3? _position;
    /// <summary>
    /// Follows the live transform for the first five seconds after level load, then caches the
    /// position once and returns that from then on.
    /// </summary>
    public Vector3 position
    {
        get
        {
            if (_position != null) {
                return _position.Value;
            }

            if (Time.timeSinceLevelLoad > 5) {
                _position = transform.position;
                return _position.Value;
            }

            return transform.position;
        }
    }

    public TrackPoint next;
    public TrackPoint previous;

    public Station station;
    public bool StationNext;

    public void Awake() {
        var name = gameObject.name;
        var info = pointInfo(name);

        // Links already set beforehand are kept; only empty ones are looked up.
        if(next == null && info != null) next = findNext(info.Value, transform.parent);
        if(previous == null && info != null) previous = findPrevious(info.Value, transform.parent);
    }

    struct PointInfo {
        internal string name;
        internal int number;

        internal PointInfo(string name, int number) {
            this.name = name;
            this.number = number;
        }
    }

    /// <summary>
    /// Splits at the last space, so "Cube 03" gives name "Cube" and number 3. A name without a
    /// space, or with a non-numeric suffix, gives null.
    /// </summary>
    private static PointInfo? pointInfo(string name) {
        var spaceIndex = name.LastIndexOf(" ");
        if (spaceIndex == -1) return null;

        var detectedName = name.Substring(0, spaceIndex);
        var sNumber = name.Substring(spaceIndex + 1);
        var number = 0;
        if (!int.TryParse(sNumber, out number)) {
            return null;
        }

        return new PointInfo(detectedName, number);
    }

    private static TrackPoint findNext(PointInfo info, Transform inTransform)
    {
        // Two-digit numbering: "Cube 03" looks for "Cube 04" here and for "Cube 02" in
        // findPrevious. A missing sibling leaves the link null.
        var name = info.name + " " + (info.number + 1).ToString("00");
        var t = inTransform.FindChild(name);
        if (t == null)return null;
        return t.GetComponent<TrackPoint>();
    }

    private static TrackPoint findPrevious(PointInfo info, Transform inTransform)
    {
        var name = info.name + " " + (info.number - 1).ToString("00");
        var t = inTransform.FindChild(name);
        if (t == null)return null;
        return t.GetComponent<TrackPoint>();
    }

    /// <summary>
    /// Returns the neighbour on the far side from the caller. If from is neither neighbour, it
    /// picks the neighbour whose direction from here best matches the travel direction from → here;
    /// equal angles pick next.
    /// </summary>
    public TrackPoint nextPoint(TrackPoint from) {
        if(from == next) return previous;
        if(from == previous) return next;

        var direction = (position - from.position).normalized;

        var nextAngle = Vector3.Angle(direction, next.position - transform.position);
        var prevAngle = Vector3.Angle(direction, previous.position - transform.position);

        return nextAngle > prevAngle ? previous : next;
    }

    public void OnDrawGizmos()
    {
        if (previous != null) {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(position, previous.position + new Vector3(0f, 0.2f, 0f));
        }
        if (next != null) {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(position, next.position + new Vector3(0f, 0.2f, 0f));
        }

        if (station != null) {
            Gizmos.color = Color.grey;
            Gizmos.DrawLine(position, station.transform.position + new Vector3(0f, 0.2f, 0f));
        }
    }
}
