/*
 * Pins a UI element over a world object: each LateUpdate converts the object's position to screen
 * pixels and divides by the canvas scale factor to get canvas units.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingUI : MonoBehaviour {

    public GameObject attachedTo;

    private void LateUpdate() {
        if (attachedTo != null) {
            var screenPoint = Camera.main.WorldToScreenPoint(attachedTo.transform.position);

            var scaleFactor = GetComponentInParent<Canvas>().scaleFactor;

            GetComponent<RectTransform>().anchoredPosition = screenPoint / scaleFactor;
        }
    }

    public void attachTo(GameObject target) {
        attachedTo = target;
    }
}
