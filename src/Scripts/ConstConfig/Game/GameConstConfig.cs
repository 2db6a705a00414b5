/*
 * Gathers game-wide constants in one ScriptableObject asset: scene indices, inventory keys and
 * sprites, tower prefab lists, tower recipe lists, game mode entries and per-difficulty tuning.
 * The lookups turn these fields into what gameplay needs. RecipeDataList merges every recipe list
 * into one list, and GetAllTowers picks the tower prefabs allowed by the demo and DLC flags on
 * GameManager. The rate getters pick a DifficultyConfig field by difficulty and time of day. They
 * all go through GetDifficultyConfig(Difficulty), so difficultyConfigs must hold the Normal, Hard,
 * Expert and Impossible entries at indices 0 to 3.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏配置
/// </summary>
[CreateAssetMenu(fileName ="GameConstConfig", menuName ="Game/GameConstConfig")]
public class GameConstConfig : ScriptableObject
{
    #region 序列化字段
    [Header("游戏徽章")]
    public int maxMedalCount;
    [Header("游戏场景")]
    public int mainMenuSceneIndex;
    public int mapSceneIndex;
    public int battleSceneIndex;
    public int techMapSceneIndex;

    [Header("库存")]
    public string starNameKey;
    public string starDescribeKey;
    public Sprite starSprite;
    public string coinNameKey;
    public string coinDescribeKey;
    public Sprite coinSprite;

    [Header("防御塔")]
    public int baseTowerSelectCount = 5;
    public List<GameObject> demoTowers;
    public List<GameObject> baseTowers;
    public List<GameObject> hideTowers;
    public List<GameObject> otherTowers;
    public List<GameObject> ceshiDLCTowers;

    [Header("Bug塔")]

    public List<RecipeData> arrowTowerUpgrade;
    public List<RecipeData> arrowTowerDegrade;
    public List<RecipeData> crystalTowerUpgrade;
    public List<RecipeData> crystalTowerDegrade;
    public List<RecipeData> wallUpgrade;
    public List<RecipeData> wallDegrade;
    public List<RecipeData> goldMineUpgrade;
    public List<RecipeData> goldMineDegrade;
    public List<RecipeData> castTowers;
    public List<RecipeData> zapTowers;
    public List<RecipeData> heroTowers;
    public List<RecipeData> cannonTowers;
    public List<RecipeData> weatherTowers;
    public List<RecipeData> otherTowerRecipe;
    public List<RecipeData> supportTowerRecipe;
    public List<RecipeData> exchangeTower;

    [Header("游戏模式")]
    public List<float> eveningMulRate;
    public List<GameModeData> gameModeDatas;

    [Header("难度相关")]
    public DifficultyConfig[] difficultyConfigs;
    #endregion


    /// <summary>
    /// 获取所有RecipeData数据
    /// </summary>
    /// <returns></returns>
    public List<RecipeData> RecipeDataList
    {
        // Builds a new list on every read, appending the sixteen recipe lists in the fixed order
        // below and keeping duplicates. It reads the lists of the asset held by ConstManager, not
        // this instance's own fields, so the result is the same whichever GameConstConfig it is
        // called on, and ConstManager must already exist.
        get
        {
            List<RecipeData> recipeDatas = new List<RecipeData>();
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.arrowTowerUpgrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.arrowTowerDegrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.crystalTowerUpgrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.crystalTowerDegrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.wallUpgrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.wallDegrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.goldMineUpgrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.goldMineDegrade)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.castTowers)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.zapTowers)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.heroTowers)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.cannonTowers)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.weatherTowers)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.otherTowerRecipe)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.supportTowerRecipe)
            {
                recipeDatas.Add(recipeData);
            }
            foreach (RecipeData recipeData in Singleton<ConstManager>.Instance.gameConstConfig.exchangeTower)
            {
                recipeDatas.Add(recipeData);
            }
            return recipeDatas;
        }
    }

    /// <summary>
    /// 获取所有塔
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetAllTowers(bool getall = false)
    {
        List<GameObject> list = new List<GameObject>();
        // In a demo build, unless getall is set, the demoTowers field itself is returned rather
        // than a copy, so a caller that edits the result edits the asset's list; every other path
        // returns a new list.
        if ((Singleton<GameManager>.Instance.DemoVersion) && getall == false)
        {
            return demoTowers;
        }
        // Base towers come first on every non-demo path. getall true adds every group whatever the
        // DLC flags are, e.g. with no DLC owned it still returns base, test DLC, other and hidden
        // towers in that order.
        foreach (GameObject go in baseTowers)
        {
            list.Add(go);
        }
        if ((Singleton<GameManager>.Instance.CeShiDLC) || getall == true)
        {
            foreach (GameObject go in ceshiDLCTowers)
            {
                list.Add(go);
            }
        }
        if ((Singleton<GameManager>.Instance.SupporterDLC) || getall == true)
        {
            //隐藏塔会在后面添加
            foreach (GameObject go in otherTowers)
            {
                list.Add(go);
            }
            foreach (GameObject go in hideTowers)
            {
                list.Add(go);
            }
        }
        return list;
    }


    /// <summary>
    /// 获取游戏模式数据
    /// </summary>
    /// <param name="gameMode"></param>
    /// <returns></returns>
    public GameModeData GetGameModeData(GameMode gameMode)
    {
        // Linear search returning the first entry whose gameMode matches, so later duplicates are
        // never reached; returns null when nothing matches, which callers must handle.
        foreach (GameModeData data in gameModeDatas)
        {
            if (data.gameMode == gameMode)
            {
                return data;
            }
        }
        return null;
    }


    /// <summary>
    /// 获取难度数据
    /// </summary>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public DifficultyConfig GetDifficultyConfig(Difficulty difficulty)
    {
        // Maps each named difficulty to a fixed array slot instead of matching the entries'
        // difficulty field, so array order decides the result; any other enum value yields null,
        // and an array shorter than the needed slot throws IndexOutOfRangeException.
        switch (difficulty)
        {
            case Difficulty.Normal:
                return difficultyConfigs[0];
            case Difficulty.Hard:
                return difficultyConfigs[1];
            case Difficulty.Expert:
                return difficultyConfigs[2];
            case Difficulty.Impossible:
                return difficultyConfigs[3];
        }
        return null;
    }
    public DifficultyConfig GetDifficultyConfig(int index)
    {
        // Direct index with no bounds check, e.g. index 4 with four configs throws
        // IndexOutOfRangeException.
        return difficultyConfigs[index];
    }
    public float GetWaveCdRate(Difficulty difficulty, TimeState timeState)
    {
        // Any TimeState other than Morning, Afternoon and Evening returns 0, and so do the two
        // getters below; a difficulty without a config throws NullReferenceException here.
        if (timeState == TimeState.Morning)
        {
            return GetDifficultyConfig(difficulty).morningWaveCdRate;
        }
        else if (timeState == TimeState.Afternoon)
        {
            return GetDifficultyConfig(difficulty).afternoonWaveCdRate;
        }
        else if (timeState == TimeState.Evening)
        {
            return GetDifficultyConfig(difficulty).eveningWaveCdRate;
        }
        return 0;
    }
    /// <summary>
    /// Same selection as GetWaveCdRate over the addition-rate fields; e.g. Evening on an entry left
    /// at its field defaults returns 2.
    /// </summary>
    public float GetAddtionRate(Difficulty difficulty, TimeState timeState)
    {
        if (timeState == TimeState.Morning)
        {
            return GetDifficultyConfig(difficulty).morningAddtionRate;
        }
        else if (timeState == TimeState.Afternoon)
        {
            return GetDifficultyConfig(difficulty).afternoonAddtionRate;
        }
        else if (timeState == TimeState.Evening)
        {
            return GetDifficultyConfig(difficulty).eveningAddtionRate;
        }
        return 0;
    }
    /// <summary>
    /// Same selection for spawn strength multipliers; Morning has no field default, so its value
    /// comes only from the asset.
    /// </summary>
    public float GetStrengthMulRate(Difficulty difficulty, TimeState timeState)
    {
        if (timeState == TimeState.Morning)
        {
            return GetDifficultyConfig(difficulty).morningStrengthMulRate;
        }
        else if (timeState == TimeState.Afternoon)
        {
            return GetDifficultyConfig(difficulty).afternoonStrengthMulRate;
        }
        else if (timeState == TimeState.Evening)
        {
            return GetDifficultyConfig(difficulty).eveningStrengthMulRate;
        }
        return 0;
    }
}
