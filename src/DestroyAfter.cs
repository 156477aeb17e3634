/*
 * Destroys its own GameObject once duration seconds of scaled time have passed after Start.
 */
using System.Collections;
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
	public float duration = 1;

    void Start()
    {
        StartCoroutine(destroyAfter(duration));
    }

    IEnumerator destroyAfter(float duration)
    {
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}
}
