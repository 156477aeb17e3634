/*
 * Shows a trophy for each of seven worlds, hidden when unrated, otherwise bronze, silver or gold
 * by rating.
 */
using System;
using UnityEngine;

public class TrophiesController : MonoBehaviour
{
	[SerializeField]
	private WorldController worldController;
	[SerializeField]
	private Material bronze;
	[SerializeField]
	private Material silver;
	[SerializeField]
	private Material gold;
	[SerializeField]
	private MeshRenderer[] trophies;

	private void Start ()
	{
		var data = Data.data ();
		// Worlds 1–7 map to trophies[0..6]; fewer than seven entries throws.
		for (int i = 1; i <= 7; ++i) {
			var trophy = this.trophies [i - 1];
			this.updateTrophy (trophy, i, data);
		}
	}

	private void updateTrophy (MeshRenderer trophy, int worldId, Data data)
	{
		int state = this.worldController.ratingForWorld (worldId, data);

		trophy.gameObject.SetActive (state > 0);

		switch (state) {
		case 1:
			trophy.material = this.bronze;
			break;
		case 2:
			trophy.material = this.silver;
			break;
		case 3:
			trophy.material = this.gold;
			break;
		}

		// Reading material gives this renderer its own copy, so each trophy keeps its own random
		// shine offset.
		trophy.material.SetFloat ("_ShineOffset", UnityEngine.Random.Range (0f, 1f));
	}
}
