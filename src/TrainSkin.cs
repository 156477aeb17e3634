/*
 * Shows only the child at the skin index and keeps that child's AudioSource for honking. An index
 * with no child hides every child and leaves honk unchanged.
 */
using UnityEngine;

public class TrainSkin : MonoBehaviour
{
    private AudioSource honk;

    public void setSkin(int skin) {
        for (int i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            child.gameObject.SetActive(skin == i);
            if (skin == i) {
                honk = child.GetComponent<AudioSource>();
            }
        }
    }

    public void playHonk() {
        if (honk) {
            honk.Play();
        }
    }
}
