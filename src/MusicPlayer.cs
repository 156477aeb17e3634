/*
 * Plays the win or defeat clip once, and fades the current volume to zero.
 */
using UnityEngine;
using System.Collections;

public class MusicPlayer : MonoBehaviour {

    public AudioClip winSound;
    public AudioClip defeatSound;

    public void didEnd(bool win) {
        var source = GetComponent<AudioSource>();
        source.Stop();
        source.loop = false;
        source.clip = win ? winSound : defeatSound;
        source.Play();
    }

    public void fadeOut() {
        StartCoroutine(fadeOutRoutine());
    }

    IEnumerator fadeOutRoutine() {
        var source = GetComponent<AudioSource>();
        float initialVolume = source.volume;
        for (int i = 0; i < 60; ++i) {
            // Over 60 frames the volume drops in even steps: with 1 to start, the first frame sets
            // 59/60 and the last sets 0.
            source.volume = initialVolume / 60 * (59 - i);
            yield return new WaitForEndOfFrame();
        }
    }


}
