/*
 * Counts wagons inside this trigger for the TrackSwitch on the parent object, which waits to
 * relink while the count is above zero; when the last wagon leaves, it calls onFreeOfObstacles.
 */
using UnityEngine;

public class TrackSwichCollider : MonoBehaviour
{
    private TrackSwitch trackSwitch;

    void Start()
    {
        GameObject parent = transform.parent.gameObject;
        trackSwitch = parent.GetComponent<TrackSwitch>();
    }

    void OnTriggerEnter(Collider other)
    {
        var wagon = other.GetComponent<Wagon>();
        if(wagon != null)
           ++trackSwitch.insideObjects;
    }

    void OnTriggerExit(Collider other)
    {
        var wagon = other.GetComponent<Wagon>();
        if(wagon != null) {
            --trackSwitch.insideObjects;
            if (trackSwitch.insideObjects == 0) {
                trackSwitch.onFreeOfObstacles();
            }
        }
    }
}
