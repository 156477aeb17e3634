using UnityEngine;

public class RenderOrder : MonoBehaviour {
	public int order = 2000;

	// Use this for initialization
	void Start () {
		// sharedMaterial changes the queue for every renderer that uses this material.
		GetComponent<Renderer>().sharedMaterial.renderQueue = order;
	}
}
