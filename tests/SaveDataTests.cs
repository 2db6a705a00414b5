/*
 * Checks that GameSaveData stores towers as names and resolves them back to the game's prefabs
 * after a JSON round trip. The prefabs are registered through a hand-built GameConstConfig.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    /// <summary>
    /// The tower's data name equals the object name, so a name saved from the data can be matched
    /// back to the prefab.
    /// </summary>
    static GameObject TowerPrefab(string towerName)
    {
        GameObject prefab = new GameObject(towerName);
        prefab.SetActive(false);
        TowerData_SO data = ScriptableObject.CreateInstance<TowerData_SO>();
        data.towerName = towerName;
        prefab.AddComponent<Tower>().towerData = data;
        return prefab;
    }

    [Fact]
    public void TowersAreSavedByNameAndFoundAgainAmongTheGameTowers()
    {
        Engine.Reset();
        new GameObject("GameManager").AddComponent<GameManager>();
        ConstManager constManager = new GameObject("ConstManager").AddComponent<ConstManager>();
        GameConstConfig config = ScriptableObject.CreateInstance<GameConstConfig>();
        config.baseTowers = new List<GameObject> { TowerPrefab("ArrowTower"), TowerPrefab("GoldMine") };
        config.ceshiDLCTowers = new List<GameObject>();
        config.otherTowers = new List<GameObject>();
        // Wall is put among the hidden towers so the lookup is shown to search that list too, not
        // only the base towers.
        config.hideTowers = new List<GameObject> { TowerPrefab("Wall") };
        constManager.gameConstConfig = config;

        GameSaveData saveData = new GameSaveData();
        saveData.playerTowers = saveData.GetTowerString(new List<GameObject> { config.hideTowers[0], config.baseTowers[0] });
        // A Newtonsoft JSON round trip, as a save file would go through.
        GameSaveData loaded = JsonConvert.DeserializeObject<GameSaveData>(JsonConvert.SerializeObject(saveData));

        Assert.Equal(new[] { "Wall", "ArrowTower" }, loaded.playerTowers);
        // Names resolve to the very same prefabs, in the saved order: Wall first, then ArrowTower.
        Assert.Equal(new[] { config.hideTowers[0], config.baseTowers[0] }, loaded.GetTowerObject(loaded.playerTowers));
    }
}
