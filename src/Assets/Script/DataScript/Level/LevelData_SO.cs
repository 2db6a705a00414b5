/*
 * Asset describing one stage. It holds the level prefab, starting money and rock, strength
 * settings and towers locked in the game mode. It also holds lists of music, info panel, enemy
 * spawn and buff entries, each keyed by day and time state, plus the per-day timing list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelData_SO", menuName = "Level/LevelData_SO")]
public class LevelData_SO : ScriptableObject
{
	[Header("基础数据")]
	public UnlockCondition condition;

	public bool bossLevel;

	public GameMode levelGameMode;

	public List<GameObject> lockModeTowers;

	public string levelChallengeNameKey;

	public GameObject levelPrefab;

	public int playerStartMoney;

	public int playerStartRock;

	public float startStrength;

	public float[] strengthMulRate = new float[3] { 1f, 1.15f, 1.3f };

	public float maxBoundsTime;

	public List<MusicEventData> musicEventDataList;

	public List<InfoEventData> infoEventDataList;

	public List<EnemySpawnData> enemySpawnDataList;

	public List<ExtraLevelBuffs> extraLevelBuffList;

	public List<LevelBuffSetData> LevelBuffSetDataList;

	public List<DayData> dayDataList;

	/// <summary>
	/// Days are counted from dayDataList alone, so each DayData entry is one day of the level; the
	/// list must be assigned before this is read.
	/// </summary>
	public int TotalDay => dayDataList.Count;
}
