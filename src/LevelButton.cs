/*
 * One level entry in the level-select screen. The hat button toggles selection, which animates the
 * enter button and, if hard mode is available, its button. The owner hears about selection and
 * entry through the didSelect, didEnter and didEnterHard callbacks. setData fills the labels, and
 * setRating then switches between the available and locked looks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelButton : MonoBehaviour {
	[SerializeField] Button hatButton;
	[SerializeField] LevelEnterButton enterButton;
	[SerializeField] Text levelName;
	[SerializeField] Image hatImage;
	[SerializeField] Text passengerLabel;
	[SerializeField] Text timeLabel;
	[SerializeField] GameObject infoPanel;
	[SerializeField] Image backImage;
	[SerializeField] GameObject hardModeButton;
	[SerializeField] Sprite hatUnavailable;
	[SerializeField] Sprite hatAvailable;
	[SerializeField] Sprite hat1;
	[SerializeField] Sprite hat2;
	[SerializeField] Sprite hat3;
	[SerializeField] AudioSource audioSource;
	[SerializeField] AudioClip openSound;
	[SerializeField] AudioClip closeSound;
	[SerializeField] Fade finger;
	[SerializeField] IndicatorArrows arrows;
	Level data;

	public Level LevelData {
		get {
			return data;
		}
	}

	public Action<LevelButton> didSelect;
	public Action<LevelButton> didEnter;
	public Action<LevelButton> didEnterHard;

	bool selected;
	bool hardModeAvailable;

	void Awake() {
		hatButton.gameObject.SetActive(false);
		enterButton.gameObject.SetActive(false);
		hatButton.onClick.AddListener(toggleSelected);
		enterButton.button.onClick.AddListener(delegate() {
			// The callbacks are invoked without a null check, so the owner must assign them before
			// any click.
			didEnter(this);
		});

		hardModeButton.GetComponent<Button>().onClick.AddListener(delegate() {
			didEnterHard(this);
		});
	}

	void toggleSelected() {
		setSelected(!selected);
	}

	public void showFinger() {
		finger.gameObject.SetActive(true);
	}

	public void setSelected(bool selected) {
		this.selected = selected;
		if (selected) {
			enterButton.animateIn();
			// While selected, the hat neither responds nor catches raycasts, so only
			// setSelected(false) or animateOut can deselect.
			hatButton.enabled = false;
			hatImage.raycastTarget = false;
			if (hardModeAvailable) {
				hardModeButton.SetActive(true);
			}

			audioSource.clip = openSound;
			audioSource.Play();
		} else {
			enterButton.animateOut();
			hatButton.enabled = true;
			hatImage.raycastTarget = true;
			if (hardModeAvailable) {
				hardModeButton.GetComponent<Pop>().perform(0f, true);
			}

			// The tutorial finger fades out on the first deselect and disables itself.
			if (finger.gameObject.activeSelf) {
				finger.disableOnFadeOut = true;
				finger.perform(0f, true);
			}
		}

		// Fires on both select and deselect.
		didSelect(this);
	}

	public void animateIn(float delay = 0f) {
		hatButton.gameObject.SetActive(true);
		hatButton.GetComponent<Pop>().perform(delay, false);
	}

	public void animateOut() {
		if (selected) {
			// Deselects first so the enter and hard-mode buttons animate out too.
			setSelected(false);
		}
		hatButton.GetComponent<Pop>().perform(0f, true);
	}

	public void setData(Level data) {
		this.data = data;
		levelName.text = Data.data().localizedString(data.levelId + " title");
		passengerLabel.text = data.passengerTarget.ToString();
		timeLabel.text = data.timeLimit.ToString();
	}

	public void setRating(int rating, bool available) {
		enterButton.setAvailable(available);
		if (available) {
			levelName.text = Data.data().localizedString(data.levelId + " title");
			infoPanel.SetActive(true);
			// Ratings 1 to 3 pick a hat; anything else, such as 0, shows the plain available hat.
			// This reads data, so setData must come first.
			if (rating == 1) {
				hatImage.sprite = hat1;
			} else if (rating == 2) {
				hatImage.sprite = hat2;
			} else if (rating == 3) {
				hatImage.sprite = hat3;
			} else {
				hatImage.sprite = hatAvailable;
			}
			backImage.color = new Color(1f, 1f, 1f);
			arrows.animating = true;
		} else {
			levelName.text = Data.data().localizedString("world locked");
			infoPanel.SetActive(false);
			hatImage.sprite = hatUnavailable;
			backImage.color = new Color(0.7f, 0.7f, 0.7f);
			arrows.animating = false;
		}
	}
}
