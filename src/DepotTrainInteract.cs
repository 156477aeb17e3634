/*
 * Depot train interaction hook; interact ignores the given point and does nothing.
 */
using UnityEngine;

public class DepotTrainInteract: MonoBehaviour, Interactable {
    public void interact(Vector3 point) {

    }
}
