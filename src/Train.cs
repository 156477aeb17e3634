/*
 * Drives a train along the track graph as the head of a chain of wagons. TracksManager calls
 * connectToRail to place it between two track points. Each Update then advances the station stop,
 * changes speed in fixed 0.02-second steps, moves along the track and fades the motor sound.
 * Touching a station cube starts a timed stop that unloads people, then loads them or, for an evil
 * train, steals them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class Train : Wagon
{
    [Header("Train properties")]
    public bool stopped = true;
    public float speed = 0.1f;
    public bool userControl = true;

    private float volume = 0f;

    [HideInInspector]
    public float calculatedSpeed;

    [HideInInspector]
    public Station station;
    private Station stationAt;
    [HideInInspector]
    public float stationPause;
    private float startEmission;

    [SerializeField]
    private TrainEvent startEvent;

    [SerializeField]
    private bool evilTrain;
    [SerializeField]
    private ParticleSystem evilSmoke;
    [SerializeField]
    private AudioSource evilLaugh;

    private LevelControl levelControl;

    /// <summary>
    /// Built fresh on each read: this train first, then every wagon reached by following the wagon
    /// links.
    /// </summary>
    public List<Wagon> wagons {
        get {
            var list = new List<Wagon>();
            list.Add(this);
            for(var w = wagon; w != null; w = w.wagon) {
                list.Add(w);
            }
            return list;
        }
    }

    public virtual void Start()
    {
        if (parent != null) return;

        if (motorSound != null) {
            motorSound.volume = 0f;
            // Random pitch between 0.9 and 1.1, so several trains do not sound alike.
            motorSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        }

        setBrakeParticles(false);

        levelControl = LevelControl.levelControl();
    }

    public virtual void connectToRail() {
        // Without a preset target, the train starts at the start point of the nearest object
        // tagged Rail.
        if(toPoint == null) {
            var rails = GameObject.FindGameObjectsWithTag("Rail");
            var range = rails.Select(r => Vector3.Distance(transform.position, r.transform.position));
            var index = Utils.minIndexWhere(range, (a, b) => a < b);
            toPoint = rails[index].GetComponent<TrackPiece>().startPoint;
        }

        if(fromPoint == null) {
            var nextStart = toPoint.previous;
            var nextEnd = toPoint.next;
            if (nextStart == null) {
                fromPoint = nextEnd;
            } else if (nextEnd == null) {
                fromPoint = nextStart;
            } else {
                // A point far ahead along the train's forward axis. The neighbour closer to it
                // lies in the direction of travel, so the other neighbour becomes fromPoint, the
                // point behind the train.
                var trainPosition = transform.position + transform.forward * 1000;
                if (Vector3.Distance(trainPosition, nextStart.transform.position) < Vector3.Distance(trainPosition, nextEnd.transform.position)) {
                    fromPoint = nextEnd;
                } else {
                    fromPoint = nextStart;
                }
            }
        }
        if(fromPoint != null) Init(toPoint, fromPoint, length);
    }

    private static readonly string atStationCubeTag = "At station cube";

    [ExecuteInEditMode]
    private void OnDrawGizmos() {
        var rails = GameObject.FindGameObjectsWithTag("Rail");
        var range = rails.Select(r => Vector3.Distance(transform.position, r.transform.position));
        int index = Utils.minIndexWhere(range, (a, b) => a < b);
        // Draws a line to the nearest rail's Start child, but only when the returned index lies
        // inside the array.
        if (index < rails.Count()) {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0), rails[index].transform.FindChild("Start").position + new Vector3(0, 0.2f, 0));
        }
    }

    private AudioSource hornSound { get { return mesh.GetComponent<AudioSource>(); } }

    public void ToggleStop() {
        stopped = !stopped;
        setBrakeLights(stopped);

        hornSound.Play();

        startEvent.Invoke(this);
    }

    public void startRunning() {
        stopped = false;
    }

    enum StationState {
        none, braking, unloading, loading
    }

    StationState stationState;

    float timePassed = 0f;
    private bool visible = true;

    void OnBecameVisible() { visible = true; }
    void OnBecameInvisible() { visible = false; }

    public virtual void Update()
    {
        var isLevelControl = levelControl != null;
        var hasParent = parent != null;

        // When the level is paused, the train has a parent, or there is no LevelControl and the
        // train is off-screen, brake smoke and motor sound are switched off and nothing moves.
        if((isLevelControl && levelControl.paused) || hasParent || (!isLevelControl && !visible)) {
            setBrakeParticles(false);
            if (motorSound != null) {
                motorSound.volume = 0f;
            }
            return;
        }

        if(hasParent || (!isLevelControl && !visible)) return;

        initIfNeeded();

        updateStationPause();

        updateMovement();

        updateMotorVolume();
    }

    private void initIfNeeded()
    {
        if(fromPoint == null) {
            fromPoint = toPoint.previous;
            Init(toPoint, fromPoint, progress);
        }
    }

    private void updateStationPause()
    {
        if (stationPause > 0f) {
            // Counts in 0.02-second ticks, 50 per second. A pause of 100 lasts two seconds;
            // unloading starts below 85 (after 0.3 s) and loading below 50 (after 1 s).
            stationPause -= Time.deltaTime / 0.02f;

            if(stationPause < 85f && stationState == StationState.braking) {
                stationState = StationState.unloading;
                station.UnloadPeople(wagons);
            }
            if(evilTrain) {
                if(stationPause < 50f && stationState == StationState.unloading) {
                    stationState = StationState.loading;
                    station.stealPeople(transform.position, 20);

                    evilLaugh.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                    evilLaugh.Play();
                    evilSmoke.Emit(UnityEngine.Random.Range(5, 10));
                    Dispatch.after(this, 0.1f, () => {
                        evilSmoke.Emit(UnityEngine.Random.Range(5, 10));
                    });
                    Dispatch.after(this, 0.2f, () => {
                        evilSmoke.Emit(UnityEngine.Random.Range(5, 10));
                    });
                }
                // While the train is stopped, the pause is topped up so it never runs out, which
                // holds the train at the station.
                if(stationPause < 5f && stopped) {
                    stationPause += 5f;
                }
            }
            else {
                if(stationPause < 50f && stationState == StationState.unloading) {
                    stationState = StationState.loading;
                    station.MovePeople(this);
                }
                // The same hold as for the evil train, but every top-up also moves people again.
                if(stationPause < 5f && stopped) {
                    stationPause += 5f;
                    station.MovePeople(this);
                }
            }
        } else {
            stationState = StationState.none;
        }
    }

    private void updateMovement()
    {
        // Accumulates fixed 0.02-second steps, so speed changes at the same rate at any frame
        // rate; any part of a step left over carries into the next frame.
        timePassed += Time.deltaTime / 0.02f;
        while(timePassed > 1f)
        {
            timePassed -= 1f;

            var stop = stopped || stationPause > 0f;
            if (stop && calculatedSpeed > 0f) {
                // Braking removes a tenth of the speed plus 0.001 per step, so 0.1 becomes 0.089.
                // Once speed reaches zero or below, the last branch sets it to exactly zero.
                calculatedSpeed = calculatedSpeed - calculatedSpeed / 10f - 0.001f;
                setBrakeParticles(true);
            } else if (!stop && calculatedSpeed < speed) {
                // Accelerates by 0.005 per step, so going from rest to 0.1 takes 20 steps, or 0.4
                // seconds. Any overshoot is set back to speed on the next step.
                calculatedSpeed += 0.005f;
            } else {
                calculatedSpeed = stop ? 0f : speed;
                setBrakeParticles(false);
            }
        }

        move(calculatedSpeed * (Time.deltaTime / 0.02f));
    }

    private void updateMotorVolume()
    {
        if(motorSound && mesh != null) {
            var position = Camera.main.WorldToScreenPoint(this.transform.position);
            var visible = position.x > 0 && position.x < Camera.main.pixelWidth &&
                position.y > 0 && position.y < Camera.main.pixelHeight &&
                    this.transform.position.y > -1f;

            if(visible) {
                // Louder when faster: a calculatedSpeed of 0.1 gives 0.4, clamped to between 0.1
                // and 1.
                volume = Mathf.Clamp(calculatedSpeed * 4, 0.1f, 1f);
            }
            else {
                volume = 0;
            }

            // Fades in by 0.02 and out by 0.01 per frame, and snaps to the target once within 0.02
            // of it.
            if(Mathf.Abs(motorSound.volume - volume) < 0.02f) {
                motorSound.volume = volume;
            }
            else if(motorSound.volume < volume) {
                motorSound.volume += 0.02f;
            }
            else {
                motorSound.volume -= 0.01f;
            }
        }
    }
    /// <summary>
    /// The stop is applied to the train returned by getTrain. stationAt remembers this station, so
    /// the trigger does not restart the stop until the train leaves the station cube.
    /// </summary>
    void atStation(Station station) {
        var t = getTrain();
        t.station = station;
        t.stationPause = 100f;
        t.stopped = false;
        t.stationState = StationState.braking;
        stationAt = station;
    }

    public void OnTriggerStay (Collider other)
    {
        if(other.gameObject.CompareTag(atStationCubeTag) && !stopped && stationPause <= 0) {
            // Counts only within 0.6 units of the cube's position; the station comes from the
            // cube's parent.
            if (Vector3.Distance(transform.position, other.transform.position) < 0.6f) {
                var station = other.gameObject.transform.parent.GetComponent<Station>();
                if (station != stationAt) {
                    atStation(station);
                }
            }
        }
    }

    public void OnTriggerExit (Collider other)
    {
        if (other.gameObject.CompareTag(atStationCubeTag)) {
            stationAt = null;
        }
    }
}
