/*
 * Timing for one level day: its length in seconds, split into morning, afternoon and evening by
 * rate fields.
 */
using UnityEngine;

[System.Serializable]
public class DayData
{
	[Header("基础数据")]
	public int daySecond = 220;

	public float waveCD = 20f;

	public float addtionStrengthPerWave = 1.5f;

	/// <summary>
	/// Each part is truncated to an int, and morning may get a difficulty bonus, so the total can
	/// differ from daySecond.
	/// </summary>
	public int TotalSecond => MorningSecond + AfternoonSecond + EveningSecond;

	/// <summary>
	/// The difficulty's extraMorningSecondRate is added only when morningSecondRate is above 0.
	/// Example: 220 seconds, rate 0.3 and extra 0.05 give (int)(220 * 0.35) = 77. A rate of 0 keeps
	/// the morning at 0.
	/// </summary>
	public int MorningSecond => (int)(daySecond * ((morningSecondRate > 0f) ? (morningSecondRate + Singleton<ConstManager>.Instance.gameConstConfig.GetDifficultyConfig(Singleton<GameDataManager>.Instance.LevelDifficulty).extraMorningSecondRate) : morningSecondRate));

	public int AfternoonSecond => (int)(daySecond * afternoonSecondRate);

	public int EveningSecond => (int)(daySecond * eveningSecondRate);

	[Header("持续时间")]
	public float morningSecondRate = 0.3f;

	public float afternoonSecondRate = 0.4f;

	public float eveningSecondRate = 0.3f;
}
