/*
 * Each frame has a one-in-10000 chance to play a random clip from audioClips; the chance is
 * skipped while the AudioSource is still playing.
 */
using UnityEngine;

// Plays a random announcement clip at random intervals.
public class Announcer: MonoBehaviour {
	public AudioClip[] audioClips;
	private AudioSource audioSource;

	void Start() {
	    audioSource = GetComponent<AudioSource> ();
	}

	void Update() {
		if(Random.Range (0, 10000) == 1) {
			play ();
		}
	}

	void play() {
		if(!audioSource.isPlaying) {
			// Random.Range with int bounds excludes the maximum, so any index from 0 to Length - 1
			// can be picked.
			audioSource.clip = audioClips [Random.Range (0, audioClips.Length)];
			audioSource.Play ();
		}
	}
}
