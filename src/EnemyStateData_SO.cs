/*
 * Asset defining an enemy state. enemyStateName is what HasState checks. It also holds a stacking
 * flag, periodic health recovery, effects, a speed multiplier where 1 means no change, and the
 * names of states it resists.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "EnemyStateData_SO", menuName = "Enemy/EnemyStateData_SO")]
public class EnemyStateData_SO : ScriptableObject
{
    [Header("基础数据")] 
    public string enemyStateName;
    public bool canMulExsit;

    [Header("持续附加")] public float effectCoolDown;
    public int healthRecover;

    [Header("特效相关")] public GameObject enterStateVFX;
    public GameObject onStateVFX, exitStateVFX;

    [Header("开始与结束的附加数据")] public float speedMulRate = 1;

    [Header("状态抗性")] public List<string> defenseStateTypes =new List<string>();
}
