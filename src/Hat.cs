/*
 * Shows up to three hat sprites, each with a pop and its own sound; the image stays hidden from
 * Start until the first hat appears. animateHat shows one given hat at once. animate schedules
 * hats 1 to 3 at delay, delay + 0.5 s and delay + 1 s.
 */
using UnityEngine;
using UnityEngine.UI;

// Script that is attached to Hat GameObjects which animates in the hat image and makes them look adorable.

[RequireComponent(typeof(Pop))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(AudioSource))]
public class Hat : MonoBehaviour {
	Pop pop;
	Image image;
	AudioSource audioSource;
	[SerializeField] float delay;
	[SerializeField] Sprite hat1;
	[SerializeField] Sprite hat2;
	[SerializeField] Sprite hat3;
	[SerializeField] AudioClip hat1Sound;
	[SerializeField] AudioClip hat2Sound;
	[SerializeField] AudioClip hat3Sound;

	void Start() {
		pop = GetComponent<Pop>();
		image = GetComponent<Image>();
		audioSource = GetComponent<AudioSource>();
		image.enabled = false;
	}

	public void animateHat(int hat) {
		image.enabled = true;
		// Values other than 1 to 3 keep the previous sprite and clip but still pop and play.
		switch (hat) {
		case 1:
			image.sprite = hat1;
			audioSource.clip = hat1Sound;
			break;
		case 2:
			image.sprite = hat2;
			audioSource.clip = hat2Sound;
			break;
		case 3:
			image.sprite = hat3;
			audioSource.clip = hat3Sound;
			break;
		}
		pop.perform(0f, false);
		audioSource.Play();
	}

	/// <summary>
	/// With hats 2 and delay 1, hat 1 appears at 1 s and hat 2 at 1.5 s. Only the first step
	/// enables the image.
	/// </summary>
	public void animate(int hats) {
		if (hats > 0) {
			Dispatch.after(this, delay, delegate() {
				image.enabled = true;
				image.sprite = hat1;
				pop.perform(0f, false);
				audioSource.clip = hat1Sound;
				audioSource.Play();
			});
		}

		if (hats > 1) {
			Dispatch.after(this, delay + 0.5f, delegate() {
				image.sprite = hat2;
				pop.perform(0f, false);
				audioSource.clip = hat2Sound;
				audioSource.Play();
			});
		}

		if (hats > 2) {
			Dispatch.after(this, delay + 1f, delegate() {
				image.sprite = hat3;
				pop.perform(0f, false);
				audioSource.clip = hat3Sound;
				audioSource.Play();
			});
		}
	}
}
