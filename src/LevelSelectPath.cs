using UnityEngine;

/// <summary>
/// The dots drawn between two level cubes of a world. levelFrom and levelTo are 1-based numbers
/// into the world's level cubes; 0 marks an end with no level.
/// </summary>
public class LevelSelectPath : MonoBehaviour {
	public int levelFrom;
	public int levelTo;
	public LevelSelectPathPoint[] points;
}
