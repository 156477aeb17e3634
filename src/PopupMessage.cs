using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message panel with a title and a text.
/// </summary>
public class PopupMessage : MonoBehaviour {
	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Text textLabel;

	public void show(string title, string text) {
		titleLabel.text = title;
		textLabel.text = text;
		gameObject.SetActive(true);
	}
}
