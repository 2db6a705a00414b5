/*
 * Marks a spot where enemies enter the level. Each spawn takes an enemy from the pool and starts
 * it at this object's position, following this point's path list. The lists of allowed types, the
 * weight and the opening day and time are serialized fields set per spawn point.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人出生点：从某天某时起开放，按权重被选中，生成的敌人沿路径前进
/// </summary>
public class EnemySpawnpoint : MonoBehaviour
{
    [Header("生成")] public List<string> approveEnemyTypes = new List<string>();
    public float spawnValue = 1;

    [Header("开放时间")] public int pushDay;
    public TimeState pushTime;

    [Header("路径")] public List<TargetPosition> targetList = new List<TargetPosition>();

    public void SpawnEnemy(GameObject enemyPrefab, float strengthMulRate)
    {
        // GetObject reuses a pooled enemy with the prefab's name or makes a new one. Init then
        // places it here with the given strength multiplier and this path.
        Singleton<PoolManager>.Instance.GetObject(enemyPrefab).GetComponent<Enemy>().Init(transform.position, strengthMulRate, targetList, 0, false, true);
    }
}
