/// <summary>
/// Scheduled buff change: when the day and time state match, add applies the buff with param,
/// otherwise it removes it.
/// </summary>
[System.Serializable]
public class LevelBuffSetData
{
	public BuffType weather;

	public TimeState pushTime;

	public int pushDay;

	public float param;

	public bool hideInfoBeforeClear;

	public bool add = true;
}
