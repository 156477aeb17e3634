/*
 * Flashes a signal's stop and go lamps and plays its sound while a tracked train is inside its
 * trigger, unless dontTrigger was set when it entered. When that train leaves, it greys both lamps
 * and stops the sound.
 */
using UnityEngine;

public class Signal : MonoBehaviour {
	enum SignalState {
		Red,
		Green,
		None,
	}
	public Renderer mesh;

	float time = 0;
	bool state = false;
	public bool dontTrigger;
	GameObject tracking;

	// Use this for initialization
	void Start () {
		setState(SignalState.None);
	}
	
	// Update is called once per frame
	void Update () {
		if (tracking) {
			time += Time.deltaTime;
			if (time > 0.25f) {
				// Subtracting instead of zeroing keeps the 0.25 s rhythm steady when a frame
				// overshoots.
				time -= 0.25f;
				state = !state;
				if (state) {
					setState(SignalState.Red);
				} else {
					setState(SignalState.Green);
				}
			}
		}
	}

	void setState(SignalState state) {
		foreach(Material m in mesh.materials) {
			// Renderer.materials returns per-renderer copies, whose names carry the (Instance)
			// suffix.
			if (m.name == "Signal Stop (Instance)") {
				m.color = state == SignalState.Red ? Color.red : Color.gray;
			} else if (m.name == "Signal-Go (Instance)") {
				m.color = state == SignalState.Green ? Color.red : Color.gray;
			}
		}

		AudioSource source = GetComponent<AudioSource>();
		if (state != SignalState.None && !source.isPlaying) {
			source.Play();
		} else if (state == SignalState.None && source.isPlaying) {
			source.Stop();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.GetComponent<Train>() != null && !dontTrigger) {
			tracking = other.gameObject;
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject == tracking) {
			tracking = null;
			setState(SignalState.None);
		}
	}
}
