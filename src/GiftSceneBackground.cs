/*
 * Gives GiftSceneControl its setExclamation target; every method body here is empty.
 */
using UnityEngine;

public class GiftSceneBackground : MonoBehaviour {
	Material material;
	Vector2 offset;
	[SerializeField] Texture2D tile2;

	void Start() {
	}
	
	void Update() {
		
	}

	public void setExclamation() {
	}
}
