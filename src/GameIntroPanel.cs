using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the intro panel's labels; other scripts fill them in.
/// </summary>
public class GameIntroPanel : MonoBehaviour {
    public Text levelName;

    public Text passengerCount;

    public Text timeAvailable;
}
