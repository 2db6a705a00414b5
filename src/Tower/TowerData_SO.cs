/*
 * Describes one tower: its name and icon, build rules, health, attack, bullet values, special
 * values and starting states. Basic stats are fixed fields. Special stats are an open list of type
 * and value pairs. The two getters read both kinds uniformly through their enums. GetSortIndex
 * gives this tower's position in ConstManager's full tower list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TowerData_SO", menuName = "Tower/TowerData_SO")]
public class TowerData_SO : ScriptableObject
{
    /// <summary>
    /// Saves find prefabs by comparing this name, and mod towers set it to their registry name, so
    /// it must be unique among towers.
    /// </summary>
    [Header("名称")] public string towerName;
    public string towerNameKey;
    public string towerDetailDescribeKey;
    public Sprite iconSprite;

    [Header("建造")] public int buildCost;
    public int maxBuildCount;
    public float coolDownTime;
    public int techLevel;
    public bool buildInPrepare;
    public List<TileType> tilemapType = new List<TileType>();

    [Header("基础数值")] public int maxHealth;
    public bool canBeHeal;
    public bool canBeRevive;

    [Header("攻击")] public bool canAttack;
    public bool needTarget;
    public bool resetTargetAfterAttack;
    public bool knockByHill;
    public LayerMask attackLayer;
    public float attackPower;
    public float attackTime;
    public float attackRange;
    public int comboCount;
    public float comboTime;

    [Header("子弹")] public GameObject bulletPrefab;
    public int bulletNumber;
    public int bulletIntervalAngle;
    public float bulletSpeed;
    public int penetrationTimes;
    public int bounceTimes;

    [Header("特殊数据")] public List<TowerSpecialValue> specialValues = new List<TowerSpecialValue>();

    [Header("初始状态")] public List<TowerStateData_SO> startState = new List<TowerStateData_SO>();

    /// <summary>
    /// 获取配置中的基础属性
    /// </summary>
    public float GetNormalElementValueData(NormalElementType elementType)
    {
        // Int fields are widened to float. Each of the eleven NormalElementType values has a
        // branch, and any other value returns 0.
        if (elementType == NormalElementType.MaxHealth) return maxHealth;
        if (elementType == NormalElementType.AttackPower) return attackPower;
        if (elementType == NormalElementType.AttackTime) return attackTime;
        if (elementType == NormalElementType.AttackRange) return attackRange;
        if (elementType == NormalElementType.ComboCount) return comboCount;
        if (elementType == NormalElementType.ComboTime) return comboTime;
        if (elementType == NormalElementType.BulletNumber) return bulletNumber;
        if (elementType == NormalElementType.BulletSpeed) return bulletSpeed;
        if (elementType == NormalElementType.BulletIntervalAngle) return bulletIntervalAngle;
        if (elementType == NormalElementType.PenetrationTimes) return penetrationTimes;
        if (elementType == NormalElementType.BounceTimes) return bounceTimes;
        return 0;
    }

    /// <summary>
    /// 获取配置中的特殊属性
    /// </summary>
    public float GetSpecialElementValueData(SpecialElementType elementType)
    {
        // The first entry of the requested type wins. A type with no entry returns 0, the same as
        // an entry holding 0.
        foreach (var value in specialValues)
        {
            if (value.type == elementType)
            {
                return value.value;
            }
        }
        return 0;
    }

    /// <summary>
    /// 在全部防御塔中的排序
    /// </summary>
    public int GetSortIndex()
    {
        // Matches by reference, so only this exact asset counts; a copy made with Instantiate does
        // not. The result is -1 when no tower in the list uses this asset.
        return Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers(true).FindIndex(t => t.GetComponent<Tower>().TowerData == this);
    }
}
