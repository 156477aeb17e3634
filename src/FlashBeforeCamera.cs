/*
 * flashObject moves an object to newXPosition on x, keeping y and z, for 0.05 seconds of scaled
 * time, then puts it back where it was.
 */
using System.Collections;
using UnityEngine;

public class FlashBeforeCamera : MonoBehaviour
{
    public float newXPosition;

    IEnumerator flashBeforeCamera(GameObject obj)
    {
        var dockPosition = obj.transform.position;
        obj.transform.position = new Vector3(newXPosition, dockPosition.y, dockPosition.z);
        yield return new WaitForSeconds(0.05f);
        obj.transform.position = dockPosition;
    }

    public void flashObject(GameObject obj)
    {
        StartCoroutine(flashBeforeCamera(obj));
    }
}
