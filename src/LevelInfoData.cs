/// <summary>
/// Per-level settings: an identifier, a passenger target and a time limit.
/// </summary>
public struct LevelInfoData
{
	public string levelId;
	public int passengerTarget;
	public int timeLimit;
}
