/*
 * An asset holding the data the mod APIs read: the base-game tower prefabs, one prefab plus
 * default base and upgrade data for mod towers, a set of upgrade sprites, and the base-game enemy
 * data that ModEnemyAPI.Init indexes by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 模组的API的配置类，所有模组的api暂时都在这里存储
/// </summary>
[CreateAssetMenu(fileName = "ModAPIConfig", menuName = "Mod/ModAPIConfig")]
public class ModAPIConfig : ScriptableObject
{
    // 塔的API的内容
    [Header("塔的API配置")]
    [SerializeField]
    /// <summary>
    /// 获得所有的不包含mod中的塔的名单
    /// </summary>
    public List<GameObject> towerPrefabListWithoutMod;
    [SerializeField]
    /// <summary>
    /// 获得要用于mod塔中的防御塔预制体
    /// </summary>
    public GameObject modTowerPrefab;
    /// <summary>
    /// mod塔的基本数据
    /// </summary>
    public TowerData_SO defaultTowerData;
    /// <summary>
    /// mod塔的升级数据
    /// </summary>
    public UpgradeDatas_SO defaultTowerUpgradeData;
    /// <summary>
    /// Six sprite references grouped for the tower API; nothing in this class picks among them.
    /// </summary>
    public Sprite basicUpgradeSprite;
    public Sprite advancedUpgradeSprite;
    public Sprite repackUpgradeNoNumberSprite;
    public Sprite repackUpgradeASprite;
    public Sprite repackUpgradeBSprite;
    public Sprite repackUpgradeCSprite;
    // 敌人的API的内容
    [Header("敌人的API配置")]
    /// <summary>
    /// 获得所有的不包含mod中敌人的配置名单
    /// </summary>
    public List<EnemyData_SO> enemyDataListWithoutMod;
}
