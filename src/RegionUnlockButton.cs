/*
 * Fills in a world-unlock button's texts, cost and clickability from localized strings, in an
 * unavailable, locked or unlockable form, and forwards clicks to registered callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RegionUnlockButton : MonoBehaviour {
	[SerializeField]
	Text title;
	[SerializeField]
	Text subtitle;
	[SerializeField]
	Text amount;
	[SerializeField]
	Button button;
	[SerializeField]
	Image coin;
	[SerializeField]
	Fade finger;

	Pop _pop;

	/// <summary>
	/// Set in Start, so it is null before Start has run.
	/// </summary>
	public Pop pop {
		get {
			return _pop;
		}
	}
	
	void Start () {
		_pop = GetComponent<Pop>();
	}

	public void setUnavailable() {
		amount.gameObject.SetActive(false);
		coin.gameObject.SetActive(false);
		title.text = Data.data().localizedString("world unavailable");
		subtitle.text = Data.data().localizedString("world unavailable unlock nearby");
		title.alignment = TextAnchor.MiddleCenter;
		subtitle.alignment = TextAnchor.MiddleCenter;

		// Disables the Button component so it ignores clicks, and greys the image.
		GetComponent<Button>().enabled = false;
		GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1);
	}

	public void showFinger() {
		finger.gameObject.SetActive(true);
	}

	public void setAmount(int amount, bool locked) {
		// N0 adds group separators and no decimals, such as 12,500 in an English culture.
		this.amount.text = amount.ToString("N0");

		if (locked) {
			title.text = Data.data().localizedString("world locked");
			subtitle.text = Data.data().localizedString("world locked gain more coins");
			GetComponent<Button>().enabled = false;
		} else {
			title.text = Data.data().localizedString("world unlock");
			subtitle.gameObject.SetActive(false);
			GetComponent<Button>().enabled = true;
		}
	}

	public void registerOnClick(Action callback) {
		// Each call adds another listener; earlier ones stay registered.
		button.onClick.AddListener(() => {
			callback();
		});
	}
}
