/*
 * A ScriptableObject asset, made from the Tower/TowerStateData_SO create menu, that holds one
 * tower state's settings: a name and the canMulExsit flag, a cooldown and health recovery, two
 * effect prefabs, stat and bullet changes, and a defenseStateTypes list that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TowerStateData_SO", menuName = "Tower/TowerStateData_SO")]
public class TowerStateData_SO : ScriptableObject
{
    [Header("基础数据")]
    public string towerStateName;
    public bool canMulExsit;

    [Header("持续附加")] public float effectCoolDown;
    public int healthRecover;

    [Header("特效相关")] public GameObject enterStateVFX;
    public GameObject onStateVFX;

    [Header("基础数值")] public int maxHealthEncrease;
    public float attackPowerEncrease;
    public float attackTimeDecrease;
    public float attackRangeEncrease;
    public int comboCountEncrease;
    public float comboTimeDecrease;
    /// <summary>
    /// Both of these default to 1, while every other number here defaults to 0.
    /// </summary>
    public float attackPowerMulRate = 1;
    public float attackTimeMulRate = 1;

    [Header("子弹")] public int bulletNumberEncrease;
    public int bulletIntervalAngleDecrease;
    public float bulletSpeedEncrease;
    public int penetrationTimesEncrease;
    public int bounceTimesEncrease;

    [Header("状态抗性")] public List<string> defenseStateTypes = new List<string>();
}
