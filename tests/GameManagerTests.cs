using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Xunit;

public class GameManagerTests
{
    [Fact]
    public void NoDLCIsOwnedWithoutSteam()
    {
        Engine.Reset();
        new GameObject("SteamManager").AddComponent<SteamManager>();
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        Engine.Step();

        Assert.False(manager.SupporterDLC);
        Assert.False(manager.CeShiDLC);
    }

    static GameManager StartManagers(GameConstConfig config)
    {
        Engine.Reset();
        GameObject persistent = new GameObject("DontDesOnLoad");
        Object.DontDestroyOnLoad(persistent);
        persistent.AddComponent<ConstManager>().gameConstConfig = config;
        persistent.AddComponent<TranstionManager>().transtionGroup = persistent.AddComponent<CanvasGroup>();
        return persistent.AddComponent<GameManager>();
    }

    static LevelDataGroup_SO Level()
    {
        LevelData_SO levelData = ScriptableObject.CreateInstance<LevelData_SO>();
        levelData.levelPrefab = new GameObject("LevelMap");
        levelData.levelPrefab.SetActive(false);
        LevelDataGroup_SO group = ScriptableObject.CreateInstance<LevelDataGroup_SO>();
        group.levelDatas = new[] { levelData };
        return group;
    }

    [Fact]
    public void LoadLevelPutsTheMapInTheBattleSceneAndStartsTheLevelInOrder()
    {
        GameConstConfig config = ScriptableObject.CreateInstance<GameConstConfig>();
        config.battleSceneIndex = 3;
        GameManager manager = StartManagers(config);
        bool battleLoaded = false;
        SceneManager.RegisterScene(3, () => battleLoaded = true);
        List<string> events = new List<string>();
        Action<LevelData_SO> loaded = d => events.Add("LevelLoaded"), enableUI = d => events.Add("EnableUI"), start = d => events.Add("LevelStart");
        Action<bool> select = first => events.Add("StartSelectTower " + first);
        LevelEventHander.LevelLoadedEvent += loaded;
        LevelEventHander.EnableUIEvent += enableUI;
        LevelEventHander.LevelStartEvent += start;
        LevelEventHander.StartSelectTowerEvent += select;
        try
        {
            manager.LoadLevel(Level(), 0, false);
            Engine.Run(1.5f);
        }
        finally
        {
            LevelEventHander.LevelLoadedEvent -= loaded;
            LevelEventHander.EnableUIEvent -= enableUI;
            LevelEventHander.LevelStartEvent -= start;
            LevelEventHander.StartSelectTowerEvent -= select;
        }

        Assert.True(battleLoaded);
        Assert.NotNull(GameObject.Find("LevelMap(Clone)"));
        Assert.Equal(new[] { "LevelLoaded", "EnableUI", "LevelStart", "StartSelectTower True" }, events);
        Assert.True(manager.IsManagerInited);
    }

    [Fact]
    public void LeavingALevelEndsItAndGoesBackToTheMap()
    {
        GameConstConfig config = ScriptableObject.CreateInstance<GameConstConfig>();
        config.battleSceneIndex = 3;
        config.mapSceneIndex = 1;
        GameManager manager = StartManagers(config);
        SceneManager.RegisterScene(3, () => { });
        bool mapLoaded = false;
        SceneManager.RegisterScene(1, () => mapLoaded = true);
        manager.LoadLevel(Level(), 0, false);
        Engine.Run(1.5f);
        List<string> events = new List<string>();
        Action<bool, bool> over = (victory, selfKill) => events.Add("LevelOver " + victory + " " + selfKill);
        Action<bool> disableUI = victory => events.Add("DisableUI");
        Action unload = () => events.Add("LevelUnload");
        LevelEventHander.LevelOverEvent += over;
        LevelEventHander.DisableUIEvent += disableUI;
        LevelEventHander.LevelUnloadEvent += unload;
        try
        {
            manager.UnloadLevel(false, true, false);
            Engine.Run(1.5f);
        }
        finally
        {
            LevelEventHander.LevelOverEvent -= over;
            LevelEventHander.DisableUIEvent -= disableUI;
            LevelEventHander.LevelUnloadEvent -= unload;
        }

        Assert.Equal(new[] { "LevelOver False True", "DisableUI", "LevelUnload" }, events);
        Assert.True(mapLoaded);
        Assert.False(manager.IsManagerInited);
    }
}
