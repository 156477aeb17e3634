/*
 * Activates the fireworks one by one, 0.2 seconds apart; with four, the last appears 0.6 seconds
 * after the call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class TutorialFireworks : MonoBehaviour
{
	[SerializeField]
	private GameObject[] fireworks;

	public void showFireworks ()
	{
		StartCoroutine (this.showFireworksRoutine ());
	}

	public IEnumerator showFireworksRoutine()
	{
		for (int i = 0, l = this.fireworks.Length; i < l; ++i) {
			this.fireworks [i].SetActive (true);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
