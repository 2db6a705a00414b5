/*
 * Keeps a registry of tower prefabs keyed by name, for the game's own towers and for mod towers.
 * Init must run once before the other calls. It fills the registry from ModAPI's base tower list
 * and creates an inactive holder that persists across scene loads. CreateModTower clones the mod
 * template under that holder. It gives the clone its own copy of the default tower data and a
 * fresh upgrade group, then registers it under the given name. GetTowerPrefab reads the registry
 * for both kinds of tower.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// mod对防御塔的操作 API
/// </summary>
public class ModTowerAPI : Singleton<ModTowerAPI>
{
    // 是否执行过了初始化
    private bool inited;
    private Dictionary<string, GameObject> towerPrefabDict = new();
    // mod塔的预制体都放在这个不激活的物体下，不会在场景中生效
    private Transform modTowerParent;

    public bool Inited { get => inited; set => inited = value; }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // 将默认防御塔的预制体初始化了
        foreach (var towerPrefab in Singleton<ModAPI>.Instance.modAPIConfig.towerPrefabListWithoutMod)
        {
            // A duplicate name is logged and the first prefab is kept.
            if (!towerPrefabDict.ContainsKey(towerPrefab.name))
            {
                towerPrefabDict.Add(towerPrefab.name, towerPrefab);
            }
            else
            {
                Debug.LogError("重复添加了防御塔：" + towerPrefab.name);
            }
        }
        modTowerParent = new GameObject("ModTowers").transform;
        modTowerParent.gameObject.SetActive(false);
        // The holder survives scene loads, so registered mod prefabs stay valid for later scenes.
        DontDestroyOnLoad(modTowerParent.gameObject);
        Inited = true;
    }
    /// <summary>
    /// 按预制体的名称获得防御塔（包括mod塔）
    /// </summary>
    public GameObject GetTowerPrefab(string towerName)
    {
        // TryGetValue leaves the out value null for an unknown name, so the method returns null.
        towerPrefabDict.TryGetValue(towerName, out GameObject towerPrefab);
        return towerPrefab;
    }
    /// <summary>
    /// 用mod塔的预制体新建一个防御塔，带有默认的基本数据和升级数据，mod再自行修改
    /// </summary>
    /// <param name="towerName">mod塔的名称，不可与其他塔重复</param>
    public GameObject CreateModTower(string towerName)
    {
        ModAPIConfig modAPIConfig = Singleton<ModAPI>.Instance.modAPIConfig;
        // Init must have run first, so that the clone is placed under the inactive holder.
        GameObject towerPrefab = Instantiate(modAPIConfig.modTowerPrefab, modTowerParent);
        towerPrefab.name = towerName;

        Tower tower = towerPrefab.GetComponent<Tower>();
        // Instantiate copies the ScriptableObject, so a mod editing this tower's data leaves the
        // shared default untouched.
        tower.towerData = Instantiate(modAPIConfig.defaultTowerData);
        tower.towerData.towerName = towerName;
        ModUpgradeDataGroup upgradeDataGroup = ScriptableObject.CreateInstance<ModUpgradeDataGroup>();
        // The list is new, but its entries are the same objects as in the default upgrade data.
        upgradeDataGroup.upgradeList.AddRange(modAPIConfig.defaultTowerUpgradeData.upgradeList);
        tower.upgradeList_SO = upgradeDataGroup;

        // Dictionary.Add throws on a name that is already registered, and by then the clone has
        // already been created.
        towerPrefabDict.Add(towerName, towerPrefab);
        return towerPrefab;
    }
}
