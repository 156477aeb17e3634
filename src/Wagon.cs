using System.Collections.Generic;
using UnityEngine;

public class Wagon : MonoBehaviour {
    [HideInInspector]
    public TrackPoint fromPoint;
    [HideInInspector]
    public TrackPoint toPoint;
    [HideInInspector]
    public float progress;

    [HideInInspector]
    public Wagon parent;

    [HideInInspector]
    public int? type;

    [HideInInspector]
    public int capacity;

    [Header("Prefab properties, do not edit")]
    public List<GameObject> seats;

    public GameObject meshes;
    public GameObject personPrefab;
    public GameObject coinPrefab;
    public ParticleSystem[] brakeParticles;
    public GameObject explosionObject;
    public GameObject[] brakeLights;
    public Material[] materials;
    public AudioSource motorSound;

    public int collisionThrowouts;
    public Mesh onCollisionMesh;
    public GameObject mesh;

    float targetCapacityMeterSize;

    bool? brakeParticlesEnabled;

    LayerMask interactableLayer;

    [SerializeField]
    bool usePlayerSkin = true;

    public float length = 3.5f;

    TrackPoint currentToPoint;
    float currentProgress;

    Renderer meshRenderer;

    [HideInInspector]
    public int passengers;
    [Header("Wagon properties")]
    public Wagon wagon;

    void Awake() {
        interactableLayer = LayerMask.NameToLayer("Interactable");
    }

    public void setSkin(int index) {
        if (meshes == null) return;
        for (int i = 0; i < meshes.transform.childCount; i++) {
            meshes.transform.GetChild(i).gameObject.SetActive(i == index);
            if (i == index) {
                mesh = meshes.transform.GetChild(i).gameObject;
            }
        }
    }

    public void updateType(int? type) {
        this.type = type;

        if (materials.Length == 0) {
            return;
        }

        var material = materials[(type ?? -1) + 1];

        setTypeMaterial(material, meshRenderer);

        for (int i = 0; i < seats.Count; i++) {
            setTypeMaterial(material, seats[i].GetComponent<Renderer>());
        }
    }

    private void setTypeMaterial(Material material, Renderer mesh) {
        if (!mesh) {
            return;
        }
        var materials = mesh.sharedMaterials;
        for (int j = 0; j < materials.Length; j++) {
            var name = materials[j].name;
            if (name.StartsWith("Variable")) {
                materials[j] = material;
                break;
            }
        }
        mesh.sharedMaterials = materials;
    }

    public void setTrainType(int type) {
        updateType(type);
		if (wagon != null) {
            wagon.setTrainType(type);
        }
    }

    public void Init(TrackPoint to, TrackPoint from, float progress) {
        setBrakeLights(false);

        if (usePlayerSkin) {
            setSkin(Preferences.skin);
        }

        meshRenderer = mesh.GetComponent<Renderer>();

        updateType(null);

        toPoint = to;

        fromPoint = from;

        progress -= length;

        this.progress = progress;

        capacity = seats.Count;

        updateCapacityMeter();

        if (wagon != null) {
			wagon.parent = this;
			wagon.Init(to, from, progress);
		}
    }

    public virtual void LateUpdate() {
        updatePosition();
    }

    public void move(float length) {
        if (fromPoint == null || toPoint == null) return;
        progress += length;

        while (true) {
            if (fromPoint == null || toPoint == null) return;
            var vectorLength = Vector3.Distance(fromPoint.position, toPoint.position);
            if (progress >= vectorLength) {
                progress -= vectorLength;
                moveToNextPoint();
            } else if (progress < 0) {
                moveToPreviousPoint();
            } else {
                break;
            }
        }

        if (wagon != null) {
			wagon.move(length);
        }
    }

    public virtual void moveToNextPoint() {
        var from = toPoint;
        toPoint = toPoint.nextPoint(fromPoint);
        if (toPoint == null) {
            Debug.Log("END OF RAIL OHNOES!!");
            // A car leaving the end of its road is only thrown off; a train there ends the level.
            if (!(getTrain() is Car)) {
                var endObject = new GameObject();
                endObject.transform.position = this.transform.position;
                LevelControl.levelControl().didCrash(endObject);
            }
            getTrain().crash();
            return;
        }
        fromPoint = from;
        locationPointUpdated();
    }

    public virtual void moveToPreviousPoint() {
        var point = fromPoint;
        fromPoint = fromPoint.nextPoint(toPoint);
        toPoint = point;
        if (fromPoint == null || toPoint == null) {
            Debug.Log("WAGON '" + name + "' ISN'T CONNECTED!!");
            crash();
            return;
        }
        var wagonLength = Vector3.Distance(fromPoint.position, toPoint.position);
        progress += wagonLength;
        locationPointUpdated();
    }

    public void updateCapacityMeter() {
        for (int i = 0; i < seats.Count; i++) {
            seats[i].GetComponent<Renderer>().enabled = passengers > i;
        }
    }

    public void updatePosition() {
        if (toPoint == null || fromPoint == null) return;
        if (toPoint == currentToPoint && progress == currentProgress) {
            return;
        }

        currentToPoint = toPoint;
        currentProgress = progress;

        var progressPos = progressTo(toPoint, fromPoint, progress);
        if (progressPos == null) return;
        transform.position = (Vector3)progressPos;

        var lookTarget = progressTo(toPoint, fromPoint, progress + length);
        if (lookTarget == null) return;
        var previousRotation = transform.eulerAngles.z;
        transform.rotation = Quaternion.LookRotation((Vector3)lookTarget - transform.position);

        var finalRotation = transform.eulerAngles;
        finalRotation.z = previousRotation;
        transform.eulerAngles = finalRotation;
    }

    protected virtual void locationPointUpdated() {
    }

    private static Vector3? progressTo(TrackPoint to, TrackPoint from, float progress) {
        var wagonLength = Vector3.Distance(from.position, to.position);
        if (progress > wagonLength) {
            var toPoint = to.nextPoint(from);

            if (toPoint == null) return null;

            return progressTo(toPoint, to, progress - wagonLength);
        } else if (progress < 0) {
            var nextTo = from.nextPoint(to);

            if (nextTo == null) return null;

            var previousWagonLength = Vector3.Distance(from.position, nextTo.position);

            return progressTo(from, nextTo, progress + previousWagonLength);
        } else {
            return pointBetween(from.position, to.position, progress);
        }
    }

    private static Vector3 pointBetween(Vector3 point1, Vector3 point2, float progress) {
        return (point2 - point1) * (progress / Vector3.Distance(point1, point2)) + point1;
    }

    void OnDrawGizmos() {
        if (fromPoint) {
            Gizmos.color = Color.black;
            Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0), fromPoint.position + new Vector3(0, 0.2f, 0));
        }
        if (toPoint) {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0), toPoint.position + new Vector3(0, 0.2f, 0));
        }
    }

    public Train getTrain() {
        if (parent == null) {
            if (this is Train) {
                return (Train)this;
            } else {
                return null;
            }
        } else {
            return parent.getTrain();
        }
    }
    public virtual void OnTriggerEnter(Collider other) {
        var layer = other.gameObject.layer;
        if (layer == interactableLayer) {
            return;
        }

        var otherWagon = other.gameObject.GetComponent<Wagon>();
        if (otherWagon == null) {
            return;
        }

        var ownTrain = getTrain();
        if (ownTrain == null) {
            return;
        }
        var otherTrain = otherWagon.getTrain();
        if (otherTrain == null) {
            return;
        }

        if (ownTrain == otherTrain) {
            return;
        }

        getTrain().stopped = true;
        otherWagon.getTrain().stopped = true;

        var endObject = new GameObject();
        endObject.transform.position = this.transform.position;
        LevelControl.levelControl().didCrash(endObject);

        getTrain().crash();
    }

    void spitOutPassenger(int type) {
        var p = GameObject.Instantiate(personPrefab);
        p.GetComponent<Person>().setType(type);
        p.transform.parent = mesh.transform;
        p.transform.localPosition = Vector3.zero;
        p.transform.Rotate((Random.value - 0.5f) * 180f, (Random.value - 0.5f) * 180f, (Random.value - 0.5f) * 180f);
        p.GetComponent<BoxCollider>().enabled = true;
        p.AddComponent<Rigidbody>();
        p.GetComponent<Rigidbody>().AddForce(transform.up * 200.0f);
    }

    void spitOutThrowout() {
        var p = GameObject.Instantiate(personPrefab);
        p.transform.parent = mesh.transform;
        p.transform.localPosition = Vector3.zero;
        p.transform.Rotate((Random.value - 0.5f) * 180f, (Random.value - 0.5f) * 180f, (Random.value - 0.5f) * 180f);
        p.GetComponent<Collider>().enabled = true;
        p.AddComponent<Rigidbody>();
        p.GetComponent<Rigidbody>().AddForce(transform.up * 100.0f);
    }

    public GameObject crash() {
        if (this is Train && ! (this is Car) && explosionObject != null) {
            var exp = Instantiate(explosionObject);
            exp.transform.position = transform.position;
        }

        if (personPrefab != null && type != null) {
            for (int i = 0; i < passengers; i++) {
                spitOutPassenger((int)type);
            }
        }

        if (personPrefab != null) {
            for (int i = 0; i < collisionThrowouts; i++) {
                spitOutThrowout();
            }
        }

        if (onCollisionMesh != null)
            mesh.GetComponent<MeshFilter>().sharedMesh = onCollisionMesh;
        mesh.transform.SetParent(null, true);
        mesh.AddComponent<Rigidbody>();
        mesh.GetComponent<BoxCollider>().enabled = true;
        mesh.GetComponent<Rigidbody>().mass = (this is Car) ? .1f : 1f;
        mesh.GetComponent<Rigidbody>().AddForce(transform.up * 100.0f * Random.Range(.5f, 2f));
        mesh.GetComponent<Rigidbody>().AddForce(transform.forward * 100.0f * Random.Range(.5f, 2f));
        mesh.GetComponent<Rigidbody>().AddForce(Random.rotation.eulerAngles * .1f);

        if (wagon != null) {
			wagon.crash();
        }

        Destroy(gameObject);

        return mesh;
    }

    public void setBrakeParticles(bool enabled) {
        if (brakeParticlesEnabled != null && enabled == brakeParticlesEnabled)
            return;

        brakeParticlesEnabled = enabled;

        for (int i = 0; i < brakeParticles.Length; i++) {
            var brakeParticle = brakeParticles[i];
            if (enabled) {
                brakeParticle.gameObject.SetActive(true);
            } else {
                Dispatch.after(this, 0.5f, () => {
                    // Brakes applied again within the half second keep their particles.
                    if (brakeParticlesEnabled == false) brakeParticle.gameObject.SetActive(false);
                });
            }
            brakeParticle.enableEmission = enabled;
        }
		if (wagon) {
			wagon.setBrakeParticles(enabled);
		}
    }

    public void setBrakeLights(bool on) {
        for (int i = 0; i < brakeLights.Length; i++) {
            brakeLights[i].SetActive(on);
        }

        if (wagon != null) {
			wagon.setBrakeLights(on);
        }
    }
}
