/*
 * Setting unlocked to true shows the open door and the train and hides the closed door, and false
 * does the reverse; reading it only returns the stored flag.
 */
using UnityEngine;

public class DepotTrack : MonoBehaviour
{
    [SerializeField]
    private GameObject closedDoor;
    [SerializeField]
    private GameObject openDoor;

    public DepotTrain train;

    private bool _unlocked;
    public bool unlocked
    {
        get
        {
            return _unlocked;
        }
        set
        {
            _unlocked = value;
            closedDoor.SetActive(!_unlocked);
            openDoor.SetActive(_unlocked);
            train.gameObject.SetActive(_unlocked);
        }
    }
}
