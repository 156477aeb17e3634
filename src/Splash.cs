/*
 * Spawns a splash effect under this object where a collider enters its trigger, flattened to
 * height zero.
 */
using System;
using UnityEngine;

public class Splash : MonoBehaviour
{
	[SerializeField]
	private GameObject splashEffect;

	private void OnTriggerEnter (Collider other)
	{
		var splash = UnityEngine.Object.Instantiate (this.splashEffect);
		splash.transform.SetParent (this.transform, false);

		var point = other.transform.position;
		point.y = 0;
		splash.transform.position = point;
		splash.transform.localScale = Vector3.one;
	}
}
