using UnityEngine;

/// <summary>
/// Marks where one dot of a LevelSelectPath floats over the map.
/// </summary>
public class LevelSelectPathPoint : MonoBehaviour {
}
