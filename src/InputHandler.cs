/*
 * Each frame it reads the first touch or the left mouse button. A drag beyond 20 pixels translates
 * the camera's parent, scaled so the ground follows the pointer. A release before any such move
 * counts as a tap: UI hits win, and otherwise a physics ray on layer calls Interactable.interact.
 * While panning, the EventSystem is switched off so UI does not react to the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/**
  * Handles input from phone or mouse. Moves the scene when dragging and selects interactables when tapped.
  */

public class InputHandler : MonoBehaviour {
	public bool interactionEnabled = true;
	public bool movementEnabled = true;
	public LayerMask layer;
	[SerializeField] bool dragOnlyX;
	public int maxZoom = 12;
	Vector2 panPosition;
	Vector2? panStart;

	float deltaMag;
	bool _isPanning;
	bool isPanning {
		get {
			return _isPanning;
		}
		set {
			_isPanning = value;
			eventSystem.enabled = !_isPanning;
		}
	}
	[HideInInspector] public bool hasZoomed;
	bool zoomEnabled;
	public float zoomLevel;					// Edge of screen height in world space.
	public Vector2 bounds;
	EventSystem eventSystem;

	void Awake() {
		zoomLevel = GetComponent<Camera>().orthographicSize;
	}

	void Start() {
		// Needs a GameObject named EventSystem, since isPanning writes to it from Update.
		eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
	}
	
	void Update() {
		if (interactionEnabled == false) {
			isPanning = false;
			return;
		}

		Vector2? screenPosition;
		if (Input.touchSupported) {
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				screenPosition = touch.position;
			} else {
				screenPosition = null;
			}
		} else {
			if (Input.GetMouseButton(0)) {
				screenPosition = Input.mousePosition;
			} else {
				screenPosition = null;
			}
		}

		if (screenPosition != null) {
			// panStart moves to the latest point after every step, so movement comes in steps of
			// more than 20 pixels each.
			if (panStart == null) {
				panStart = screenPosition.Value;
			}
			Vector2 movementVector = screenPosition.Value - panStart.Value;
			deltaMag = movementVector.magnitude;

			if (movementEnabled && deltaMag > 20f) {
				// The screen fraction times the visible height, 2 × zoomLevel, gives world units.
				// Dividing by cos of the tilt from vertical projects that distance onto the
				// ground. A 100 px drag on a 1000 px screen at zoomLevel 5 gives 1 unit, or about
				// 1.155 units with a 60° pitch.
				float forwardMovement = movementVector.y / Screen.height * zoomLevel * 2f;
				float localRotation = 90f - Camera.main.transform.eulerAngles.x;
				float forward = forwardMovement / Mathf.Cos(localRotation * Mathf.Deg2Rad);
				float aspect = (float)Screen.width / Screen.height;
				float side = (movementVector.x / Screen.width) * (zoomLevel * 2f * aspect);

				if (dragOnlyX == false) {
					// Negated so the scene moves with the finger; dragOnlyX instead moves along
					// local X with the sign kept.
					transform.parent.Translate(-side, 0f, -forward, Space.World);
				} else {
					transform.parent.Translate(side, 0f, 0f, Space.Self);
				}

				panPosition = screenPosition.Value;
				panStart = screenPosition;
				hasZoomed = true;
				isPanning = true;
			}
		} else {
			if (panStart != null && isPanning == false) {
				// Must be a tap.
				select(panStart.Value);
			}

			// End movement.
			isPanning = false;
			panStart = null;
		}
	}

	void select(Vector2 position) {
		LevelControl lv = LevelControl.levelControl();
		// Taps do nothing while LevelControl reports paused.
		if (lv != null && lv.paused) {
			return;
		}

		// Check if we hit a UI object first.
		PointerEventData pointerData = new PointerEventData(EventSystem.current);
		// The UI test uses the current mouse position, while the world ray below uses the stored
		// tap position.
		pointerData.position = Input.mousePosition;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerData, results);
		if (results.Count > 0) {
			return;
		}

		RaycastHit hit;
		Ray ray = GetComponent<Camera>().ScreenPointToRay(position);
		if (Physics.Raycast(ray, out hit, 1000f, layer)) {
			Interactable interactable = hit.collider.gameObject.GetComponent<Interactable>();
			if (interactable != null) {
				interactable.interact(hit.point);
			}
		}
	}
}
