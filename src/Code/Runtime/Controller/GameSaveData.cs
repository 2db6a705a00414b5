/*
 * Holds one player's progress in a serializable form: medals, coins, last map page and offset,
 * owned items and achievements, the cleared challenges of each level, the chosen difficulty and
 * tower lists. Towers are stored by name rather than as prefab references. GetTowerString turns
 * prefabs into names for saving. GetTowerObject turns names back into prefabs by searching
 * ConstManager's full tower list. The tower name is the only link between a save and its prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏存档
/// </summary>
[Serializable]
public class GameSaveData
{
    public float gameVersion;
    public int medalCount;
    public int coinCount;
    public string lastExitChapterPageNameText;
    public float lastExitDeltaPosX;
    public float lastExitDeltaPosY;
    public List<Items> playerItems = new List<Items>();
    public List<string> playerAchievements = new List<string>();
    //Key:LevelName Value.Key:ChallengeIndex Value.Value:DifficultyIndex
    public Dictionary<string, Dictionary<int, int>> clearLevelChallengeIndexDict = new Dictionary<string, Dictionary<int, int>>();
    public Difficulty levelDifficulty;
    //防御塔按名字存储
    public List<string> currentTowerList = new List<string>();
    public List<string> playerTowers = new List<string>();

    /// <summary>
    /// 防御塔预制体转为名字
    /// </summary>
    public List<string> GetTowerString(List<GameObject> towers)
    {
        List<string> res = new List<string>();
        foreach (GameObject tower in towers)
        {
            // Every object passed in must carry a Tower component; the result keeps the input
            // order.
            res.Add(tower.GetComponent<Tower>().TowerData.towerName);
        }
        return res;
    }

    /// <summary>
    /// 通过名字在所有防御塔中找回预制体
    /// </summary>
    public List<GameObject> GetTowerObject(List<string> towerNames)
    {
        // The lookup list is fetched once per call, not once per name.
        List<GameObject> allTowers = Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers(true);
        List<GameObject> res = new List<GameObject>();
        foreach (string towerName in towerNames)
        {
            // Find returns the first prefab with an equal name, or null when there is none. Names
            // without a prefab are dropped, so the result can be shorter than the input: ["A",
            // "Gone"] yields one prefab when only "A" exists.
            GameObject tower = allTowers.Find(t => t.GetComponent<Tower>().TowerData.towerName == towerName);
            if (tower != null)
            {
                res.Add(tower);
            }
        }
        return res;
    }
}
