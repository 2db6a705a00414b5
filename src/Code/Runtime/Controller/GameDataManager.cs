/*
 * Holds the player's persistent progress and moves it to and from a GameSaveData through
 * SaveLoadManager. This covers medals, coins, items, achievements, owned and selected towers,
 * difficulty, per-level challenge clears and the last chapter view position. Start loads the save
 * unless GameManager is in debug mode. Towers are stored as strings through
 * GameSaveData.GetTowerString and restored with GetTowerObject. ClearLevel saves immediately,
 * while AddStar, AddCoin, GetNewTower and AddAchievement change only memory until Save runs. When
 * SteamManager is initialized, achievements are also sent to Steam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;


public class GameDataManager : Singleton<GameDataManager>
{
    [Header("初始值")]
    public GameSaveData startData;
    [Header("全局")]
    public float gameVersion;
    public int medalCount;
    public int coinCount;
    public string lastExitChapterPageNameText;
    public float lastExitDeltaPosX;
    public float lastExitDeltaPosY;
    public List<Items> playerItems;
    public List<string> playerAchievements;
    [SerializeField]
    //Key:LevelName Value.Key:ChallengeIndex Value.Value:DifficultyIndex
    private Dictionary<string, Dictionary<int, int>> clearLevelChallengeIndexDict = new Dictionary<string, Dictionary<int, int>>();
    [Header("关卡")]
    [SerializeField]
    private Difficulty levelDifficulty; 
    public Difficulty LevelDifficulty { get => levelDifficulty; set => levelDifficulty = value; }
    private Dictionary<string, Dictionary<int, int>> ClearLevelChallengeIndexDict  {get => clearLevelChallengeIndexDict;set => clearLevelChallengeIndexDict = value;}
    [Header("防御塔")]
    [SerializeField]
    //玩家当前上场的防御塔
    private List<GameObject> currentTowerList;
    //玩家已经拥有的防御塔
    public List<GameObject> playerTowers;
    //玩家当前能上场防御塔最大数量
    public int MaxSelectTower
    {
        get
        {
            if (Singleton<GameManager>.Instance.useDebugMode)
            {
                return 12;
            }
            int value = Singleton<ConstManager>.Instance.gameConstConfig.baseTowerSelectCount;
            if (HasItems(Items.CardSlot_7))
            {
                value += 1;
            }
            if (HasItems(Items.CardSlot_8))
            {
                value += 1;
            }
            if (HasItems(Items.CardSlot_9))
            {
                value += 1;
            }
            if (HasItems(Items.CardSlot_10))
            {
                value += 1;
            }
            if (HasItems(Items.CardSlot_11))
            {
                value += 1;
            }
            if (HasItems(Items.CardSlot_12))
            {
                value += 1;
            }
            return value;
        }
    }
    public List<GameObject> CurrentTowerList { get => currentTowerList; set => currentTowerList = value; }
    /// <summary>
    /// In debug mode nothing is loaded, and the fields keep their inspector values.
    /// </summary>
    public void Start()
    {
        if (Singleton<GameManager>.Instance.useDebugMode == false)
        {
            Load();
        }
    }

    #region 数据存储/加载

    #region 游戏数据

    /// <summary>
    /// Always writes under "GameSaveDataReleaseVersion", stamping the current gameVersion.
    /// </summary>
    public void Save()
    {
        GameSaveData gameSaveData = new GameSaveData();
        gameSaveData.gameVersion = gameVersion;
        gameSaveData.medalCount = medalCount;
        gameSaveData.coinCount = coinCount;
        gameSaveData.playerItems = playerItems;
        gameSaveData.playerAchievements = playerAchievements;
        gameSaveData.lastExitChapterPageNameText = lastExitChapterPageNameText;
        gameSaveData.lastExitDeltaPosX = lastExitDeltaPosX;
        gameSaveData.lastExitDeltaPosY = lastExitDeltaPosY;
        gameSaveData.levelDifficulty = levelDifficulty;
        gameSaveData.clearLevelChallengeIndexDict = clearLevelChallengeIndexDict;
        gameSaveData.currentTowerList = gameSaveData.GetTowerString(currentTowerList);
        gameSaveData.playerTowers = gameSaveData.GetTowerString(playerTowers);

        Singleton<SaveLoadManager>.Instance.Save(gameSaveData, "GameSaveDataReleaseVersion");
    }

    /// <summary>
    /// Reads "GameSaveDataReleaseVersion" first. The demo build, or a missing entry, falls back to
    /// "GameSaveData", and then to startData. A save whose gameVersion is below 1 gets the starting
    /// items and Difficulty.None instead of its stored values. gameVersion is then set from
    /// startData, so the next Save stamps the current version.
    /// </summary>
    public void Load()
    {
        GameSaveData gameSaveData = Singleton<SaveLoadManager>.Instance.Load<GameSaveData>("GameSaveDataReleaseVersion");
        if (gameSaveData == null || Singleton<GameManager>.Instance.DemoVersion)
        {
            gameSaveData = Singleton<SaveLoadManager>.Instance.Load<GameSaveData>("GameSaveData");
            if (gameSaveData == null)
            {
                gameSaveData = startData;
            }
        }
        medalCount = gameSaveData.medalCount;
        coinCount = gameSaveData.coinCount;
        if (gameSaveData.gameVersion < 1)
        {
            playerItems = startData.playerItems;
        }
        else
        {
            playerItems = gameSaveData.playerItems;
        }
        playerAchievements = gameSaveData.playerAchievements;
        // Each loaded achievement is sent to Steam again, so Steam catches up with unlocks stored
        // in the save.
        foreach (var item in playerAchievements)
        {
            if (SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.SetAchievement(item);
                Steamworks.SteamUserStats.StoreStats();
            }
        }
        lastExitChapterPageNameText = gameSaveData.lastExitChapterPageNameText;
        lastExitDeltaPosX = gameSaveData.lastExitDeltaPosX;
        lastExitDeltaPosY = gameSaveData.lastExitDeltaPosY;
        if (gameSaveData.gameVersion < 1)
        {
            levelDifficulty = Difficulty.None;
        }
        else
        {
            levelDifficulty = gameSaveData.levelDifficulty;
        }
        clearLevelChallengeIndexDict = gameSaveData.clearLevelChallengeIndexDict;
        currentTowerList = gameSaveData.GetTowerObject(gameSaveData.currentTowerList);
        playerTowers = gameSaveData.GetTowerObject(gameSaveData.playerTowers);
        gameVersion = startData.gameVersion;

        // Runs after playerItems is loaded, because MaxSelectTower depends on the card-slot items.
        // The extra towers are dropped from the end; for example, 9 saved with a limit of 8
        // removes the last one.
        while (currentTowerList.Count > MaxSelectTower)
        {
            currentTowerList.RemoveAt(currentTowerList.Count - 1);
        }
    }

    #endregion

    #endregion

    #region 装置管理

    /// <summary>
    /// Linear search of owned towers by TowerData.towerName; returns null if no owned tower has
    /// that name.
    /// </summary>
    public GameObject GetTowerPrefabByType(string towerName)
    {
        for (int i = 0; i < playerTowers.Count; i++)
        {
            if (playerTowers[i].GetComponent<Tower>().TowerData.towerName == towerName)
            {
                return playerTowers[i];
            }
        }
        return null;
    }

    #endregion

    #region 守护资源管理

    /// <summary>
    /// Adds to medalCount and, if asked, shows a panel with the star sprite and the localized name
    /// and description from the config keys.
    /// </summary>
    public void AddStar(int value = 1, bool displayInfo = true)
    {
        medalCount += value;
        if (displayInfo)
        {
            Singleton<InfoPanelController>.Instance.AddPanel(new InfoPanelData(   //添加信息面板
                                                                    Singleton<ConstManager>.Instance.gameConstConfig.starSprite,
                                                                    (string)(LocalizedString)Singleton<ConstManager>.Instance.gameConstConfig.starNameKey,
                                                                    Singleton<ConstManager>.Instance.MakeListInfoText((string)(LocalizedString)Singleton<ConstManager>.Instance.gameConstConfig.starDescribeKey)
                                                                ));
        }
    }

    /// <summary>
    /// Only adds to coinCount; it shows no panel and does not save.
    /// </summary>
    public void AddCoin(int value,bool displayInfo = true)
    {
        coinCount += value;
    }

    #endregion

    #region 防御塔管理

    /// <summary>
    /// A tower already owned is ignored. A new tower is added to the owned list and also to the
    /// selected list if there is room. Only the owned list is re-sorted.
    /// </summary>
    public void GetNewTower(GameObject tower, bool info = true)
    {
        if (playerTowers.Contains(tower))
        {
            return;
        }
        playerTowers.Add(tower);
        if (CurrentTowerList.Count < MaxSelectTower)
        {
            CurrentTowerList.Add(tower);
        }
        ResortTowers();
        if (info)
        {
            Singleton<InfoPanelController>.Instance.AddPanel(new InfoPanelData(
                                                                    tower.GetComponent<Tower>().TowerData.iconSprite,
                                                                tower.GetComponent<Tower>().GetNameText(),
                                                                Singleton<ConstManager>.Instance.MakeListInfoText(tower.GetComponent<Tower>().GetDescText())
                                                            ));
        }
    }

    /// <summary>
    /// Bubble sort by ascending GetSortIndex. Each pass moves the largest remaining entry to the
    /// end, so pass i stops i places earlier. Swapping only on strictly greater keeps equal keys in
    /// order; for example, [3,1,2] becomes [1,2,3].
    /// </summary>
    public void ResortTowers()
    {
        for (int i = 1; i < playerTowers.Count; i++)
        {
            for (int j = 0; j < playerTowers.Count - i; j++)
            {
                if (playerTowers[j].GetComponent<Tower>().TowerData.GetSortIndex() > playerTowers[j + 1].GetComponent<Tower>().TowerData.GetSortIndex())
                {
                    GameObject temp = playerTowers[j];
                    playerTowers[j] = playerTowers[j + 1];
                    playerTowers[j + 1] = temp;
                }
            }
        }
    }

    #endregion

    #region 物品及成就管理

    #region 关卡挑战管理

    /// <summary>
    /// Keeps the highest difficulty for each challenge. Clearing challenge 2 at difficulty 1 and
    /// then at 3 stores 3, and a later clear at 2 leaves 3. Every call saves.
    /// </summary>
    public void ClearLevel(string name, int challengeId, Difficulty difficulty)
    {
        Debug.Log("Clearlevel:"+name +" C:"+challengeId);

        if (!ClearLevelChallengeIndexDict.ContainsKey(name))
        {
            ClearLevelChallengeIndexDict.Add(name, new Dictionary<int, int>());
        }
        if (!ClearLevelChallengeIndexDict[name].ContainsKey(challengeId))
        {
            ClearLevelChallengeIndexDict[name].Add(challengeId, (int)difficulty);
        }
        else
        {
            if (ClearLevelChallengeIndexDict[name][challengeId] < (int)difficulty)
            {
                ClearLevelChallengeIndexDict[name][challengeId] = (int)difficulty;
            }
        }

        Save();
    }

    public bool IsLevelCleared(string levelName)
    {
        Debug.Log(levelName);

        return ClearLevelChallengeIndexDict.ContainsKey(levelName);
    }

    public bool IsChallengeCleared(string levelName, int challengeIndex)
    {
        if (!IsLevelCleared(levelName))
        {
            return false;
        }
        return ClearLevelChallengeIndexDict[levelName].ContainsKey(challengeIndex);
    }

    public int GetLevelClearedChallengeCount(string levelName)
    {
        if (!IsLevelCleared(levelName))
        {
            return 0;
        }
        return ClearLevelChallengeIndexDict[levelName].Count;
    }

    /// <summary>
    /// Returns -1 if the challenge is not cleared, otherwise the int of the best Difficulty
    /// reached.
    /// </summary>
    public int GetChallengeClearedDifficulty(string levelName, int challengeIndex)
    {
        if (!IsChallengeCleared(levelName, challengeIndex))
        {
            return -1;
        }
        return ClearLevelChallengeIndexDict[levelName][challengeIndex];
    }

    #endregion
    /// <summary>
    /// Creates an empty item list when it is null, so MaxSelectTower can be read before any Load.
    /// </summary>
    public bool HasItems(Items items)
    {
        if (playerItems == null)
        {
            playerItems = new List<Items>();
        }
        if (playerItems.Contains(items))
        {
            return true;
        }
        return false;
    }

    #region 成就
    public bool HasAchievement(string achievementName)
    {
        return playerAchievements.Contains(achievementName);
    }
    /// <summary>
    /// An unknown name is logged and ignored. A new achievement shows a panel unless hideGetPanel
    /// is set and is then recorded. Steam is told on every call, even for achievements already
    /// owned. Nothing is saved here.
    /// </summary>
    public void AddAchievement(string achievementName)
    {
        AchievementData achievementData = Singleton<AchievementManager>.Instance.GetAchievementData(achievementName);
        if (achievementData == null)
        {
            Debug.Log("Achievement not exsit");
            return;
        }
        if (!HasAchievement(achievementName))
        {
            if (achievementData.hideGetPanel==false)
            {
                Singleton<InfoPanelController>.Instance.AddPanel(new InfoPanelData(
                Singleton<AchievementManager>.Instance.GetAchievementIcon(achievementData.difficultyLevel, true),
                achievementData.GetAchievementName(),
                achievementData.GetAchievementDescribe()
                ));
            }
            playerAchievements.Add(achievementName);
        }
        if (SteamManager.Initialized)
        {
            Steamworks.SteamUserStats.SetAchievement(achievementName);
            Steamworks.SteamUserStats.StoreStats();
        }
    }

    #endregion
    #endregion
}
