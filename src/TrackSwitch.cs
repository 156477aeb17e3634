/*
 * A clickable switch that chooses which of several track pieces the incoming piece leads into.
 * initialConnect, called by TracksManager after ordinary linking, finds the feeding connector and
 * the candidate branches, picks the branch the last arrow points at, and links it. Each
 * interaction advances index cyclically. Update then shows the matching arrow at once, but relinks
 * only when insideObjects is zero.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class TrackSwitch : MonoBehaviour, Interactable
{
    public GameObject[] arrows;
    private int index;
    public bool switchInitialConnection = false;

    public TrackConnector fromConnector;
    public TrackConnector toConnector;

    [SerializeField]
    private UnityEvent triggerEvent;

    private bool needsUpdate = false;

    private TrackConnector switchFrom;
    /// <summary>
    /// Candidate branch connectors; only the first switchBetweenLength entries are used.
    /// </summary>
    private TrackConnector[] switchBetween;
    private int switchBetweenLength;

    public int insideObjects = 0;

    public void initialConnect() {
        var fromArray = fromConnector.matchingConnectors();
        // First connector facing fromConnector, which is the track that feeds into the switch.
        switchFrom = fromArray.Length == 0 ? null : fromArray[0];

        var switchBetweenFull = toConnector.matchingConnectors();
        var switchBetweenCount = switchBetweenFull.Length;
        switchBetween = switchBetweenFull;
        // Counts the leading non-null entries, since matchingConnectors can leave null slots at
        // the end.
        switchBetweenLength = 0;
        for(int i=0; i < switchBetweenCount; ++i) {
            if (switchBetweenFull[i] == null) {
                break;
            }
            ++switchBetweenLength;
        }

        // The last arrow picks the starting branch, and index becomes that branch's slot in
        // switchBetween.
        var fromArrow = arrows.Last().transform;
        var fromSleeper = connectorForArrow(fromArrow);
        for(var i=0; i < switchBetweenLength; i++) {
            if (ReferenceEquals(switchBetweenFull[i], fromSleeper)) {
                index = i;
                break;
            }
        }

        switchFrom.connectTo(fromSleeper);

        if (switchInitialConnection) {
            performSwitch();
        }

        UpdateState();

        updateArrow();
    }

    void Update() {
        if (needsUpdate) {
            updateArrow();

            if(insideObjects == 0) {
                UpdateState();
                needsUpdate = false;
            }
        }
    }

    /// <summary>
    /// Returns whichever end connector of onTrack is closer to the switch; a tie returns the start
    /// connector.
    /// </summary>
    private TrackConnector nearestConnector(TrackPiece onTrack) {
        var d1 = Vector3.Distance(transform.position, onTrack.startConnector.transform.position);
        var d2 = Vector3.Distance(transform.position, onTrack.endConnector.transform.position);

        if (d1 > d2) {
            return onTrack.endConnector;
        } else {
            return onTrack.startConnector;
        }
    }

    public void interact(Vector3 point) {
        performSwitch();
        GetComponent<AudioSource>().Play();
    }

    private void performSwitch() {
            // Cycles through the branches: with three branches, index goes 0, 1, 2, 0. A value of
            // -1 also restarts at 0.
            if (index == -1 || index + 1 == switchBetweenLength) {
                index = 0;
            } else {
                ++index;
            }
            needsUpdate = true;
            triggerEvent.Invoke();
    }

    private void UpdateState() {
        switchFrom.connectTo(switchBetween[index]);
    }

    private void updateArrow() {
        var arrow = arrowForConnector(switchBetween[index]);

        for (var i=0; i<arrows.Length; i++) {
            arrows[i].GetComponent<Renderer>().enabled = arrows[i] == arrow;
        }
    }

    /// <summary>
    /// Picks the arrow whose direction from fromConnector is closest in angle to the far end of the
    /// branch piece. connectorForArrow does the reverse lookup with the same angle test.
    /// </summary>
    private GameObject arrowForConnector(TrackConnector connector) {
        var sleeperEnd = connector.otherEnd();
        float minValue = float.MaxValue;
        int minIndex = -1;

        for (var i=0; i<arrows.Length; i++ ) {
            var arrow = arrows[i];
            var a = Vector3.Angle(sleeperEnd.transform.position - fromConnector.transform.position,
                                  arrow.transform.position - fromConnector.transform.position);
            if (a < minValue) {
                minValue = a;
                minIndex = i;
            }
        }

        return arrows[minIndex];
    }

    private TrackConnector connectorForArrow(Transform arrow) {
        float minValue = float.MaxValue;
        int minIndex = -1;

        for (var i=0; i<switchBetweenLength; i++ ) {
            var switchConnector = switchBetween[i];
            if (switchConnector == null) {
                break;
            }
            var sleeperEnd = switchConnector.otherEnd();
            var a = Vector3.Angle(sleeperEnd.transform.position - fromConnector.transform.position,
                                  arrow.position - fromConnector.transform.position);
            if (a < minValue) {
                minValue = a;
                minIndex = i;
            }
        }

        return switchBetween[minIndex];
    }

    public void onFreeOfObstacles() {
    }
}
