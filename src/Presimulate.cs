/*
 * Advances the particle system by initialSteps seconds of simulated time before playing; -1 picks
 * a random amount from 0 to 9999.
 */
using UnityEngine;

public class Presimulate : MonoBehaviour {
	public int initialSteps;

	// Use this for initialization
	void Start () {
		if (initialSteps == -1)
			initialSteps = UnityEngine.Random.Range(0, 10000);
		GetComponent<ParticleSystem>().Simulate(initialSteps);
		GetComponent<ParticleSystem>().Play();
	}
}
