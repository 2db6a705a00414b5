/*
 * Runs a level's lifecycle and holds debug, demo and DLC switches. Start sets both DLC flags from
 * Steam and plays the opening fade. LoadLevel stores the level group and index, and a coroutine
 * then switches to the battle scene. It spawns the level prefab and raises the loaded, UI and
 * start events in that order, then opens tower selection. UnloadLevel raises the over and
 * UI-disable events and records a clear on victory. After a delay it raises the unload event, then
 * either reloads the same level or returns to the map. The stored group and index are shared
 * between loading, clearing and restarting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Steamworks;
using UnityEngine;

/// <summary>
/// 游戏管理：版本与DLC、调试开关、关卡的加载与卸载
/// </summary>
public class GameManager : Singleton<GameManager>
{
    [Header("调试")]
    public bool useDebugMode;
    public bool unlimitedTower;
    public bool wudi;
    public bool forTheWorthy;
    public bool useFastAnime;
    [Header("版本")]
    public bool DemoVersion;
    public bool OpenDemoVersionPanel;
    [Header("DLC")]
    public uint supporterDLCAppId;
    public uint ceShiDLCAppId;
    public List<GameObject> supportTowers;
    [Header("关卡")]
    public float levelOverDelay = 8f;   //关卡结束后返回地图前的等待时间
    [Header("动画")]
    public FadeUI fadeUI;   //游戏开始的动画

    public bool SupporterDLC { get; private set; }
    public bool CeShiDLC { get; private set; }
    //关卡的管理器是否已初始化
    public bool IsManagerInited { get; private set; }

    [HideInInspector] public LevelDataGroup_SO currentLevelDataGroup;
    private int currentLevelIndex;

    public void Start()
    {
        //DLC只由Steam确认是否拥有
        SupporterDLC = SteamManager.Initialized && SteamApps.BIsDlcInstalled(new AppId_t(supporterDLCAppId));
        // When Steam is not initialized, && short-circuits, so SteamApps is not called and the
        // flag is false.
        CeShiDLC = SteamManager.Initialized && SteamApps.BIsDlcInstalled(new AppId_t(ceShiDLCAppId));
        if (fadeUI != null)
        {
            StartCoroutine(fadeUI.GameStartFadeAnime());
        }
    }

    //按系统语言设置游戏语言
    public void SetGameLanguageAuto()
    {
        // Any UI culture whose two-letter code is "zh" picks "ChineseS": zh-CN and zh-TW both do.
        // Every other culture gets "English".
        Singleton<OpinionManager>.Instance.SetLanguage(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? "ChineseS" : "English");
    }

    //暂停游戏，进入防御塔选择
    public void PauseGame(bool firstSelect)
    {
        LevelEventHander.CallStartSelectTowerEvent(firstSelect);
    }

    #region 关卡

    public void LoadLevel(LevelDataGroup_SO levelDataGroup, int levelIndex, bool restart)
    {
        currentLevelDataGroup = levelDataGroup;
        currentLevelIndex = levelIndex;
        // levelIndex must be a valid index into levelDatas. The group and index are stored first
        // so that ClearLevel and a restart can read them later.
        StartCoroutine(LoadLevelCoroutine(levelDataGroup.levelDatas[levelIndex]));
    }

    private IEnumerator LoadLevelCoroutine(LevelData_SO levelData)
    {
        // Stays false from the start of the transition until every level event below has fired.
        IsManagerInited = false;
        // Yielding the returned Coroutine waits for the fade-out, the scene load and one frame.
        // The prefab is therefore created in the new scene and is not destroyed by the load.
        yield return Singleton<TranstionManager>.Instance.SetTranstion(Singleton<ConstManager>.Instance.gameConstConfig.battleSceneIndex);
        Instantiate(levelData.levelPrefab);
        LevelEventHander.CallLevelLoadedEvent(levelData);
        LevelEventHander.CallEnableUIEvent(levelData);
        LevelEventHander.CallLevelStartEvent(levelData);
        IsManagerInited = true;
        // The first tower selection opens automatically once the level has started.
        PauseGame(true);
    }

    /// <summary>
    /// 结束关卡
    /// </summary>
    /// <param name="isVictory">是否胜利</param>
    /// <param name="selfKill">是否由玩家主动退出</param>
    /// <param name="restart">是否重新开始本关</param>
    public void UnloadLevel(bool isVictory, bool selfKill, bool restart)
    {
        // The over and UI-disable events fire at once, before the clear is recorded and before any
        // delay.
        LevelEventHander.CallLevelOverEvent(isVictory, selfKill);
        LevelEventHander.CallUIDisableEvent(isVictory);
        if (isVictory)
        {
            // Only a victory records progress, coins and achievements; a loss or quit skips
            // ClearLevel.
            ClearLevel();
        }
        StartCoroutine(UnloadLevelCoroutine(selfKill, restart));
    }

    private IEnumerator UnloadLevelCoroutine(bool selfKill, bool restart)
    {
        //非主动退出时等待结束动画
        if (!selfKill)
        {
            // Real-time wait, so a paused or slowed Time.timeScale does not stretch the default 8
            // s delay.
            yield return new WaitForSecondsRealtime(levelOverDelay);
        }
        IsManagerInited = false;
        LevelEventHander.CallLevelUnloadEvent();
        if (restart)
        {
            // Reloads from the group and index stored by the last LoadLevel.
            LoadLevel(currentLevelDataGroup, currentLevelIndex, true);
        }
        else
        {
            // Returns to the map without waiting; the transition runs as a coroutine on
            // TranstionManager.
            Singleton<TranstionManager>.Instance.SetTranstion(Singleton<ConstManager>.Instance.gameConstConfig.mapSceneIndex);
        }
    }

    //记录通关：首次通过第一个挑战获得关卡奖励，首次通过其他挑战获得徽章（与关卡信息面板所示一致）
    private void ClearLevel()
    {
        GameDataManager gameDataManager = Singleton<GameDataManager>.Instance;
        string levelName = currentLevelDataGroup.levelNameText;
        // The reward branch runs only on the first clear of this challenge; later clears give only
        // coins.
        if (!gameDataManager.IsChallengeCleared(levelName, currentLevelIndex))
        {
            // Example: a first clear of challenge 2 gives a medal. A first clear of challenge 0
            // gives the group's tower or item, depending on rewardType.
            if (currentLevelIndex != 0)
            {
                gameDataManager.AddStar();
            }
            else if (currentLevelDataGroup.rewardType == Rewards.Tower)
            {
                gameDataManager.GetNewTower(currentLevelDataGroup.getTower);
            }
            else if (currentLevelDataGroup.rewardType == Rewards.Item)
            {
                Singleton<ConstManager>.Instance.playerItemConstConfig.GetItemInfo(currentLevelDataGroup.getItem).OnItemGet();
            }
        }
        //每次通关获得硬币：击杀数乘以难度的硬币倍率
        gameDataManager.AddCoin((int)(Singleton<LevelDataManager>.Instance.EnemyKillCount * Singleton<ConstManager>.Instance.gameConstConfig.GetDifficultyConfig(gameDataManager.LevelDifficulty).coinRate));
        MapEventHander.CallCoinUpdateEvent();
        Singleton<AchievementManager>.Instance.CheckClearLevelAchievement(levelName, currentLevelIndex, gameDataManager.LevelDifficulty, Singleton<MapTowerManager>.Instance.BuildTowerList);
        // Recorded last, so the check above and the achievement check both see the progress from
        // before this clear.
        gameDataManager.ClearLevel(levelName, currentLevelIndex, gameDataManager.LevelDifficulty);
    }

    #endregion
}
