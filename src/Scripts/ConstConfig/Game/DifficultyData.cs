/*
 * Holds one difficulty level's tuning multipliers; GameConstConfig reads the per-time-of-day wave
 * interval, growth and spawn-strength fields by TimeState.
 */
using UnityEngine;
[System.Serializable]
public class DifficultyConfig
{
    public Difficulty difficulty;
    public string nameKey;
    public float damageRate;
    public float coinRate;
    public float hpRate;
    public float extraMorningSecondRate;

    [Header("增长速度")]
    public float morningAddtionRate;
    [Header("生成倍率")]
    public float morningStrengthMulRate;

    [Header("波间隔")]
    public float morningWaveCdRate = 0.1f;
    public float afternoonWaveCdRate = 1;
    public float eveningWaveCdRate = 0.75f;

    public float afternoonAddtionRate = 1;
    public float eveningAddtionRate = 2;

    public float afternoonStrengthMulRate = 1;
    public float eveningStrengthMulRate = 1.5f;
}
