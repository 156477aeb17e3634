/*
 * Shows itself on animateIn, plays its Pop on animateOut even before Start has cached it, and
 * turns clicks on or off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Pop))]
public class LevelEnterButton : MonoBehaviour {

	private Pop pop;
	public Button button;
	public CanvasGroup canvasGroup;
	
	void Start () {
		pop = GetComponent<Pop>();
	}

	public void animateIn () {
		gameObject.SetActive (true);
	}

	public void animateOut() {
		(pop ?? GetComponent<Pop> ()).perform (0f, true);
	}

	public void setAvailable (bool available) {
		button.enabled = available;
	}
}
