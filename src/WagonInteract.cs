/*
 * Handles a tap on a wagon, but only when its train accepts user control. It toggles the train's
 * stop state and makes the engine and each wagon bob in a direction chosen from the side of the
 * tap. When a LevelControl exists, it reports didStartTrain.
 */
using UnityEngine;

public class WagonInteract : MonoBehaviour, Interactable {
    public void interact(Vector3 point) {
        var wagon = transform.parent.GetComponent<Wagon>();

        var train = wagon.getTrain();

        if (!train.userControl) {
            return;
        }

        train.ToggleStop();

        var left = wagon.transform.position + wagon.transform.right * 5.0f;
        var right = wagon.transform.position - wagon.transform.right * 5.0f;
        float dir = 0;

        // If the tap is farther from left than from right, dir is -1; otherwise, including equal
        // distances, it is 1.
        if (Vector3.Distance(point, left) > Vector3.Distance(point, right)) {
            dir = -1.0f;
        } else {
            dir = 1.0f;
        }

        var bobbing = train.gameObject.GetComponent<Bobbing>();
        if (bobbing) {
			bobbing.StartBob(dir);
        } else {
            // An existing Bobbing is restarted with StartBob, while a freshly added one only gets
            // its direction set.
            bobbing = train.gameObject.AddComponent<Bobbing>();
            bobbing.SetDir(dir);
		}

		foreach (var subWagon in train.wagons) {
            bobbing = subWagon.gameObject.GetComponent<Bobbing>();
            if (bobbing) {
				bobbing.StartBob(dir);
			}
            else {
				bobbing = subWagon.gameObject.AddComponent<Bobbing>();
				bobbing.SetDir(dir);
			}
        }

        // The intro has no LevelControl.
        if (LevelControl.levelControl() != null) {
            LevelControl.levelControl().didStartTrain();
        }
    }
}
