using UnityEngine.Events;

/// <summary>
/// Raised with the train whose running state the player just toggled.
/// </summary>
[System.Serializable]
public class TrainEvent : UnityEvent<Train> {
}
