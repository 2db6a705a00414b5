/*
 * Serializable record of an enemy prefab and the day and time state it is pushed.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpawnData
{
	public GameObject enemyPrefab;

	public int pushDay;

	public TimeState pushTime;

	public bool hideInfo;
}
