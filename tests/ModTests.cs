/*
 * Tests of the mod layer that build a small scene of managers by hand instead of starting the
 * whole program. StartGame resets the engine and points GAME_DATA_DIR at the given folder. It then
 * makes an inactive Prefabs parent and adds the save, game and mod manager components on one
 * object, with an empty ModAPIConfig. Each test fills in what it needs, such as config lists,
 * tower prefabs or a saved mod list, and then steps or runs the engine so the components start.
 * Calling StartGame again with the same folder reads back what the first run saved, which is how
 * the restart test checks persistence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ModTests
{
    /// <summary>
    /// Shared parent for the tower prefabs, kept inactive so its children are inactive in the
    /// hierarchy. StartGame replaces it, so TowerPrefab must only be called after StartGame.
    /// </summary>
    static GameObject prefabs;

    // The persistent managers that the mods use, saving into a folder of the test's own.
    static ModAPIConfig StartGame(string dataDir)
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        // Inactive parent: prefabs placed under it never run in the scene, and
        // modTower.activeInHierarchy below is false because of it.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SaveLoadManager>();
        managers.AddComponent<GameManager>();
        // The config's lists of towers and enemies without mods start empty, so a test controls
        // exactly which game towers the mod APIs can find.
        ModAPIConfig config = ScriptableObject.CreateInstance<ModAPIConfig>();
        config.towerPrefabListWithoutMod = new List<GameObject>();
        config.enemyDataListWithoutMod = new List<EnemyData_SO>();
        // The config is set right after AddComponent, before any Engine.Step, so it is in place by
        // the time the components start.
        managers.AddComponent<ModAPI>().modAPIConfig = config;
        managers.AddComponent<ModTowerAPI>();
        managers.AddComponent<ModEnemyAPI>();
        managers.AddComponent<ModManager>();
        return config;
    }

    /// <summary>
    /// A new GUID-named folder per call keeps one test's saved mod list from leaking into another.
    /// </summary>
    static string NewDataDir() => Path.Combine(Path.GetTempPath(), "ModTests" + Guid.NewGuid());

    static GameObject TowerPrefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.transform.SetParent(prefabs.transform);
        prefab.AddComponent<Tower>().towerData = ScriptableObject.CreateInstance<TowerData_SO>();
        return prefab;
    }

    [Fact]
    public void TheFourExampleModsAreRegisteredOnStartAndTheModButtonShows()
    {
        StartGame(NewDataDir());
        ModButton modButton = new GameObject("ModButton").AddComponent<ModButton>();
        // One step lets the components start; by then the test expects the four mods registered in
        // this order and the mod button active.
        Engine.Step();

        Assert.True(modButton.gameObject.activeSelf);
        Assert.Equal(new[] { "Zenmetix_HelloWorld", "Zenmetix_AllTower", "Zenmetix_FastAnime", "Zenmetix_ForTheWorthy" },
            Singleton<ModManager>.Instance.ModList.ConvertAll(mod => mod.GetModNameID()));
    }

    [Fact]
    public void AModTurnedOnIsSavedAndRunsOnTheNextStart()
    {
        string dataDir = NewDataDir();
        StartGame(dataDir);
        Engine.Step();
        // Turning a mod on does not apply it in the running game: useFastAnime is still false
        // right after.
        Singleton<ModManager>.Instance.SetModActive("Zenmetix_FastAnime", true);
        Assert.False(Singleton<GameManager>.Instance.useFastAnime);

        // Restart on the same folder, so ModManager reads the saved active list and the mod takes
        // effect during the 0.1 s run.
        StartGame(dataDir);
        Engine.Run(0.1f);

        Assert.Equal(new[] { "Zenmetix_FastAnime" }, Singleton<ModManager>.Instance.CurSaveData.activeModList);
        Assert.True(Singleton<GameManager>.Instance.useFastAnime);
    }

    [Fact]
    public void AllTowerModGivesThePlayerEveryTower()
    {
        StartGame(NewDataDir());
        GameConstConfig gameConfig = ScriptableObject.CreateInstance<GameConstConfig>();
        gameConfig.baseTowers = new List<GameObject> { TowerPrefab("ArrowTower") };
        gameConfig.ceshiDLCTowers = new List<GameObject>();
        gameConfig.otherTowers = new List<GameObject> { TowerPrefab("Cannon") };
        gameConfig.hideTowers = new List<GameObject> { TowerPrefab("SuperSecretTower") };
        new GameObject("ConstManager").AddComponent<ConstManager>().gameConstConfig = gameConfig;
        GameDataManager gameData = new GameObject("GameDataManager").AddComponent<GameDataManager>();
        gameData.enabled = false;
        gameData.playerTowers = new List<GameObject> { gameConfig.baseTowers[0] };
        gameData.CurrentTowerList = new List<GameObject> { gameConfig.baseTowers[0] };
        // Writing a ModSaveData under the name "Mods" directly is how this test turns the mod on
        // without calling SetModActive; the next run reads it.
        Singleton<SaveLoadManager>.Instance.Save(new ModSaveData { activeModList = { "Zenmetix_AllTower" } }, "Mods");

        Engine.Run(0.1f);

        // The player's towers are expected to equal whatever GetAllTowers(true) returns, which
        // here draws on base, other and hidden lists, not only the starting ArrowTower.
        Assert.Equal(gameConfig.GetAllTowers(true), gameData.playerTowers);
    }

    [Fact]
    public void ModTowerAPIFindsTheGameTowersByNameAndMakesModTowersWithTheDefaultData()
    {
        ModAPIConfig config = StartGame(NewDataDir());
        GameObject arrowTower = TowerPrefab("ArrowTower");
        config.towerPrefabListWithoutMod.Add(arrowTower);
        // The mod tower template is parented under the inactive Prefabs object like the game
        // towers.
        config.modTowerPrefab = TowerPrefab("ModTower");
        config.defaultTowerData = ScriptableObject.CreateInstance<TowerData_SO>();
        config.defaultTowerData.attackPower = 10;
        config.defaultTowerUpgradeData = ScriptableObject.CreateInstance<UpgradeDatas_SO>();
        config.defaultTowerUpgradeData.upgradeList.Add(new UpgradeData { needTowerLevel = 1 });
        Engine.Step();
        ModTowerAPI api = Singleton<ModTowerAPI>.Instance;

        // The name given becomes the new tower's towerName and the key GetTowerPrefab finds it by.
        GameObject modTower = api.CreateModTower("ModArrowTower");

        Assert.Same(arrowTower, api.GetTowerPrefab("ArrowTower"));
        Assert.Same(modTower, api.GetTowerPrefab("ModArrowTower"));
        Assert.False(modTower.activeInHierarchy);
        Tower tower = modTower.GetComponent<Tower>();
        Assert.Equal("ModArrowTower", tower.TowerData.towerName);
        // attackPower 10 comes from defaultTowerData, while the default's own towerName stays
        // null: the mod tower gets a copy of the data, not the shared asset.
        Assert.Equal(10, tower.TowerData.attackPower);
        Assert.Null(config.defaultTowerData.towerName);
        Assert.IsType<ModUpgradeDataGroup>(tower.UpgradeList_SO);
        // The upgrade list is a ModUpgradeDataGroup whose entries equal the default upgrade list.
        Assert.Equal(config.defaultTowerUpgradeData.upgradeList, tower.UpgradeList_SO.upgradeList);
    }
}
