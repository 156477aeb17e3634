/*
 * When clicked, tells the scene's DepotController to select the DepotTrain on this object's
 * parent.
 */
using UnityEngine;

public class PickTrain : MonoBehaviour, Interactable {

    DepotTrain train;

    void Start() {
        // The train is looked up once, at Start, on the parent.
        train = transform.parent.GetComponent<DepotTrain>();
    }

    public void interact(Vector3 point) {
        FindObjectOfType<DepotController>().selectTrain(train, true);
    }
}
