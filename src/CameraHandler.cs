/*
 * Drives an orthographic camera that sits under a parent rig: the rig is moved to pan, and the
 * zoom property sets orthographic size, camera distance and shadow distance together. Awake
 * records the rig's starting position and scales the initial size to a 16:9 reference. Each
 * LateUpdate tracks the object given to startFollowing, takes the InputHandler's zoom, or eases
 * zoom and rig back toward their start, and then clamps the rig inside the min/max X and Z bounds.
 * followLocked marks a target the rig has caught up with, which is then pinned exactly rather than
 * smoothed.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour {
	public GameObject following;
	GameObject followLocked;

	public float followTime = 3.0f;
	public float followSpeed = 1.0f;
	public float followZoom = 6.0f;

	public bool resetAfterFollow = true;
	public bool disableInteractionOnFollow = true;
	
	public float minX;
	public float minZ;
	
	public float maxX;
	public float maxZ;

	public float closeness = 6f;

	public float? overrideShadowDistance;

	Camera cam;
    InputHandler inputHandler;

	Vector3 camEndPosition;

	void Awake() {
        inputHandler = GetComponent<InputHandler>();
		cam = GetComponent<Camera>();
		camEndPosition = transform.parent.position;

		const float targetAspectRatio = 1.77777f;

		// A screen wider than 16:9 shrinks the size: with aspect 2.0, size 5 becomes 5 × 1.7778 /
		// 2 ≈ 4.44, and the InputHandler starts from that same value.
		zoom = cam.orthographicSize * (targetAspectRatio / cam.aspect);
		inputHandler.zoomLevel = zoom;
	}

	void Start() {
		var recorder = GetComponent<Moments.Recorder>();
		if(recorder) {
			recorder.Record();
		}

		AudioListener.pause = !Preferences.sounds;
	}

	void Update() {
		// Any change of target made outside startFollowing drops the lock, so the next moveTowards
		// smooths again.
		if(following != followLocked) {
			followLocked = null;
		}
	}

	void LateUpdate() {
		followTime -= Time.deltaTime;
		// When followTime runs out, following is cleared and input is re-enabled; startFollowing's
		// default of float.MaxValue keeps a follow going for as long as the game can run.
		if(followTime < 0) {
            following = null;

		    if(disableInteractionOnFollow) {
		        inputHandler.interactionEnabled = true;
		    }
		}
		
		// throwaway is a fresh zero velocity each frame, so SmoothDamp carries no momentum from
		// one frame to the next.
		float throwaway = 0f;
		if(following != null) {
			if(disableInteractionOnFollow) {
			    inputHandler.interactionEnabled = false;
			}
			moveTowards(following.transform.position + Vector3.up);
			zoom = Mathf.SmoothDamp(zoom, followZoom, ref throwaway, followSpeed / 10.0f);
			
		}else if(inputHandler.hasZoomed) {
			zoom = inputHandler.zoomLevel;
		}else{
			zoom = Mathf.SmoothDamp(zoom, inputHandler.zoomLevel, ref throwaway, followSpeed / 5.0f);
			if(resetAfterFollow) {
				Vector3 velocity = Vector3.zero;
				transform.parent.position = Vector3.SmoothDamp(transform.parent.position, camEndPosition, ref velocity, followSpeed / 5.0f);
			}
		}
		
		var pos = transform.parent.position;
		pos.x = Mathf.Clamp(pos.x, minX, maxX);
		pos.z = Mathf.Clamp(pos.z, minZ, maxZ);
		transform.parent.position = pos;
	}

	public void startFollowing(GameObject target, float duration = float.MaxValue, bool jump = false) {
		followLocked = null;

		following = target;
		followTime = duration;
		inputHandler.hasZoomed = false;

		if(jump && target != null ) {
			zoom = followZoom;
			transform.parent.position = positionForLookingAt(target.transform.position);
		}
	}
	
	Vector3 positionForLookingAt(Vector3 target) {
		// Casts the screen-centre ray onto a horizontal plane through the target, then shifts the
		// rig in x and z by the gap between that hit point and the followed object.
		Plane plane = new Plane(Vector3.up, target);
		var ray = cam.ViewportPointToRay(new Vector3 (0.5f, 0.5f, 0.0f));
		float dist = 0;
		plane.Raycast(ray, out dist);
		var direction = Vector3.Normalize(ray.direction);
		var pointUnderCamera = direction * dist;
		var offset = following.transform.position - (transform.position + pointUnderCamera);
		offset.y = 0;
		return transform.parent.position + offset;
	}
	
	void moveTowards(Vector3 target) {
		var newPos = positionForLookingAt(target);
		
		if(followLocked) {
			transform.parent.position = newPos;
		}else{
			Vector3 velocity = Vector3.zero;
			transform.parent.position = Vector3.SmoothDamp(transform.parent.position, newPos, ref velocity, followSpeed / 10.0f);
			// Once the rig is within 0.1 units, the target is locked and later frames set the rig
			// position directly.
			if(Vector3.Distance(newPos, transform.parent.position) < 0.1f) {
				followLocked = following;
			}
		}

		// Without resetAfterFollow, the follow zoom is written back to the InputHandler so it
		// persists after following ends.
		if(!resetAfterFollow) {
			inputHandler.zoomLevel = zoom;
		}
	}

	public void setOverrideShadowDistance(float distance) {
		overrideShadowDistance = distance;
		QualitySettings.shadowDistance = distance;
	}

	public float zoom {
		get {
			return cam.orthographicSize;
		} set {
			cam.orthographicSize = value;
			transform.localPosition = new Vector3(0, 0, 0);
			// The camera backs off along its own z by twice the excess over closeness: size 8 with
			// closeness 6 moves it 4 units back.
			transform.Translate(new Vector3(0, 0, -(value - closeness) * 2.0f), Space.Self);

			if(overrideShadowDistance == null) {
				// Shadow distance grows with zoom, so size 6 gives 32, unless
				// setOverrideShadowDistance has fixed it.
				QualitySettings.shadowDistance = (value * 2.0f) + 20.0f;
			}
		}
	}
}
