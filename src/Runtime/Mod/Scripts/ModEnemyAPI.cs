/*
 * Builds a name-keyed lookup of base-game enemy data from ModAPIConfig when Init runs, and can log
 * every key. ModAPI.TryInitAll calls Init only while Inited is false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// mod对敌人的操作 API
/// </summary>
public class ModEnemyAPI : Singleton<ModEnemyAPI>
{
    // 是否执行过了初始化
    private bool inited;
    private Dictionary<string, EnemyData_SO> enemyDataDict = new();

    public bool Inited { get => inited; set => inited = value; }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // 将默认敌人的数据初始化了
        foreach (var enemyData in Singleton<ModAPI>.Instance.modAPIConfig.enemyDataListWithoutMod)
        {
            // Keys are asset names, so when two assets share a name the first is kept and each
            // later one logs an error.
            if (!enemyDataDict.ContainsKey(enemyData.name))
            {
                enemyDataDict.Add(enemyData.name, enemyData);
            }
            else
            {
                Debug.LogError("重复添加了敌人：" + enemyData.name);
            }
        }
        Inited = true;
    }
    /// <summary>
    /// 输出当前的所有敌人的config.name
    /// </summary>
    public void LogAllEnemyDataName()
    {
        foreach (var key in enemyDataDict)
        {
            Debug.Log(key.Key);
        }
    }
}
