/*
 * Holds, as one Unity asset, the settings for every level buff and weather, and the code each one
 * runs when it starts or ends. GetLevelBuffInfo maps a BuffType to one configured LevelBuff, and
 * GetExtraLevelBuffByType looks up extra buffs in a list. OnWeatherEnter and OnWeatherExit push a
 * float parameter into game singletons: flags and rates, resource gains, UI locks, map bound
 * moves, tower and enemy states, and screen effects. For the LevelBuff_Weather family that
 * parameter is a zero-based level index into per-level lists and arrays. CreateName and
 * CreateDescribe turn localization keys into text, with {x} replaced by the parameter.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelBuffConstConfig", menuName = "Game/LevelBuffConstConfig")]
public class LevelBuffConstConfig : ScriptableObject
{
    /// <summary>
    /// 所有额外关卡增益的列表
    /// </summary>
    public List<ExtraLevelBuffConfig> extraLevelBuffConfigs;
    /// <summary>
    /// 太阳塔最高等级关卡增益
    /// </summary>
    public LevelBuff_MaxSunTowerLevel LevelBuff_MaxSunTowerLevel;
    /// <summary>
    /// 日月关卡增益
    /// </summary>
    public LevelBuff_Eclipse LevelBuff_Eclipse;
    /// <summary>
    /// 阴天关卡增益
    /// </summary>
    public LevelBuff_Cloudy LevelBuff_Cloudy;
    /// <summary>
    /// 极夜关卡增益
    /// </summary>
    public LevelBuff_PolarNight LevelBuff_PolarNight;
    /// <summary>
    /// 金币成本增减关卡增益
    /// </summary>
    public LevelBuff_MoneyCostRate LevelBuff_MoneyCostRate;
    /// <summary>
    /// 晶砂成本增减关卡增益
    /// </summary>
    public LevelBuff_RockCostRate LevelBuff_RockCostRate;
    /// <summary>
    /// 防御塔冷却增减关卡增益
    /// </summary>
    public LevelBuff_TowerCDRate LevelBuff_TowerCDRate;
    /// <summary>
    /// 金币峰值增减关卡增益
    /// </summary>
    public LevelBuff_GainMoney LevelBuff_GainMoney;
    /// <summary>
    /// 晶砂峰值增减关卡增益
    /// </summary>
    public LevelBuff_GainRock LevelBuff_GainRock;
    /// <summary>
    /// 隐藏速度变化按钮
    /// </summary>
    public LevelBuff_HideScaleButton LevelBuff_HideScaleButton;
    /// <summary>
    /// 隐藏右上角信息面板
    /// </summary>
    public LevelBuff_HideTimePanel LevelBuff_HideTimePanel;
    /// <summary>
    /// 游戏开始时玩家需要选择一座防御塔
    /// </summary>
    public LevelBuff_SelectTower LevelBuff_SelectTower;
    /// <summary>
    /// 移动左边界
    /// </summary>
    public LevelBuff_MoveLeftBound LevelBuff_MoveLeftBound;
    /// <summary>
    /// 移动上边界
    /// </summary>
    public LevelBuff_MoveUpBound LevelBuff_MoveUpBound;
    /// <summary>
    /// 移动右边界
    /// </summary>
    public LevelBuff_MoveRightBound LevelBuff_MoveRightBound;
    /// <summary>
    /// 移动下边界
    /// </summary>
    public LevelBuff_MoveDownBound LevelBuff_MoveDownBound;
    /// <summary>
    /// 暴风雪关卡增益
    /// </summary>
    public LevelBuff_Snowy LevelBuff_Snowy;
    /// <summary>
    /// 大风关卡增益
    /// </summary>
    public LevelBuff_Windy LevelBuff_Windy;
    /// <summary>
    /// 雷暴关卡增益
    /// </summary>
    public LevelBuff_Storm LevelBuff_Storm;
    /// <summary>
    /// 热浪关卡增益
    /// </summary>
    public LevelBuff_Heatwave LevelBuff_Heatwave;

    /// <summary>
    /// 通过类型找到对应的额外关卡增益
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public ExtraLevelBuffConfig GetExtraLevelBuffByType(ExtraLevelBuffs type)
    {
        // List.Find returns the first entry whose buffType matches, or null if none does, so
        // callers must handle null; when two entries share a type, the later one is never reached.
        // A null list throws here.
        return extraLevelBuffConfigs.Find(x => x.buffType == type);
    }
    /// <summary>
    /// 通过类型找到对应的天气关卡增益
    /// </summary>
    /// <param name="buffType"></param>
    /// <returns></returns>
    public LevelBuff GetLevelBuffInfo (BuffType buffType)
    {
        // Each BuffType maps to exactly one field, e.g. BuffType.HideTimeScaleButton returns
        // LevelBuff_HideScaleButton. A new BuffType needs its own case here, or it falls through
        // to default.
        switch (buffType)
        {
            case BuffType.SunTowerMaxLevel:
                return LevelBuff_MaxSunTowerLevel;
            case BuffType.Eclipse:
                return LevelBuff_Eclipse;
            case BuffType.Cloudy:
                return LevelBuff_Cloudy;
            case BuffType.PolarNight:
                return LevelBuff_PolarNight;
            case BuffType.MoneyCostRate:
                return LevelBuff_MoneyCostRate;
            case BuffType.RockCostRate:
                return LevelBuff_RockCostRate;
            case BuffType.TowerCDRate:
                return LevelBuff_TowerCDRate;
            case BuffType.GainMoney:
                return LevelBuff_GainMoney;
            case BuffType.GainRock:
                return LevelBuff_GainRock;
            case BuffType.HideTimeScaleButton:
                return LevelBuff_HideScaleButton;
            case BuffType.HideTimePanel:
                return LevelBuff_HideTimePanel;
            case BuffType.MoveLeftBounder:
                return LevelBuff_MoveLeftBound;
            case BuffType.MoveUpBounder:
                return LevelBuff_MoveUpBound;
            case BuffType.MoveRightBounder:
                return LevelBuff_MoveRightBound;
            case BuffType.MoveDownBounder:
                return LevelBuff_MoveDownBound;
            case BuffType.SelectTower:
                return LevelBuff_SelectTower;
            case BuffType.Snowy:
                return LevelBuff_Snowy;
            case BuffType.Windy:
                return LevelBuff_Windy;
            case BuffType.Storm:
                return LevelBuff_Storm;
            case BuffType.Heatwave:
                return LevelBuff_Heatwave;
            // Unmapped types get a new plain LevelBuff whose enter and exit hooks do nothing, so
            // callers receive an object rather than null.
            default:
                return new LevelBuff();
        }
    }
}
/// <summary>
/// 额外关卡增益
/// </summary>
[Serializable]
public class ExtraLevelBuffConfig
{
    public ExtraLevelBuffs buffType;
    public Sprite buffIcon;
    /// <summary>
    /// These hold localization keys, not display text; CreateName and CreateDescribe convert them.
    /// </summary>
    public string buffNameKey;
    public string buffDescribeKey;

    public virtual string CreateName()
    {
        // Converting the key through LocalizedString yields its translation; extra buffs get no
        // {x} substitution.
        return (LocalizedString)buffNameKey;
    }
    /// <summary>
    /// 获得本地化后的描述
    /// </summary>
    /// <returns></returns>
    public virtual string CreateDescribe()
    {
        return (LocalizedString)buffDescribeKey;
    }
}
/// <summary>
/// 天气关卡增益
/// </summary>
[Serializable]
public class LevelBuff
{
    public Sprite buffIcon;
    public string buffNameKey;
    public string buffDescribeKey;
    /// <summary>
    /// 标志数值采用乘算
    /// </summary>
    public bool mulExsit;
    /// <summary>
    /// 标志道具是否显示在关卡预选界面
    /// </summary>
    [HideInInspector]
    public bool showIcon = true;
    /// <summary>
    /// 标志数值结束前是否需要移除
    /// </summary>
    [HideInInspector]
    public bool removeExit = true;
    /// <summary>
    /// 获得本地化后的名称，并将 {x} 替换为参数
    /// </summary>
    /// <returns></returns>
    public virtual string CreateName(float param)
    {
        // If the key yields no text, an empty string is returned so callers still get a string.
        string buffName = (LocalizedString)buffNameKey;
        if (buffName == null)
        {
            return string.Empty;
        }
        // {x} becomes param.ToString(), which uses the current culture: a name Cost {x}% with
        // param 20 gives Cost 20%, and 1.5 prints as 1.5, or as 1,5 under a comma-decimal culture.
        return buffName.Replace("{x}", param.ToString());
    }
    public virtual string CreateDescribe(float param)
    {
        string buffDescribe = (LocalizedString)buffDescribeKey;
        if (buffDescribe == null)
        {
            return string.Empty;
        }
        // The raw description goes through ConstManager.MakeListInfoText first, and {x} is
        // replaced afterwards, so an {x} left in that method's output is still substituted.
        return Singleton<ConstManager>.Instance.MakeListInfoText(buffDescribe).Replace("{x}", param.ToString());
    }

    /// <summary>
    /// The default hooks do nothing. A subclass that overrides only enter leaves its change in
    /// place when the buff ends.
    /// </summary>
    public virtual void OnWeatherEnter(float param)
    {

    }
    public virtual void OnWeatherExit(float param)
    {

    }
}
/// <summary>
/// 改变最大太阳塔等级的天气
/// </summary>
[Serializable]
public class LevelBuff_MaxSunTowerLevel : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // The float is cast to the TechLevel enum, truncating toward zero: param 2.9 gives
        // TechLevel value 2. There is no exit override, so this class never restores the cap.
        Singleton<LevelBuffManager>.Instance.maxSunTowerLevel = (TechLevel)param;
    }
}
/// <summary>
/// 日月带来的天气
/// </summary>
[Serializable]
public class LevelBuff_Eclipse : LevelBuff
{
    public string startTextKey;
    public override void OnWeatherEnter(float param)
    {
        // Sets the flag, then shows the buff name as a title and the startTextKey text as a
        // description; exit only clears the flag.
        Singleton<LevelBuffManager>.Instance.fragialSunTower = true;
        Singleton<DamageNumberManager>.Instance.CreateTitleText((LocalizedString)buffNameKey, 1, 5, 1, 0);
        Singleton<DamageNumberManager>.Instance.CreateDescribeText((LocalizedString)startTextKey, 1, 5, 1, 0);
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<LevelBuffManager>.Instance.fragialSunTower = false;
    }
}
/// <summary>
/// 阴天带来的天气
/// </summary>
[Serializable]
public class LevelBuff_Cloudy : LevelBuff
{
    public string startTextKey;
    public override void OnWeatherEnter(float param)
    {
        // Same pattern as the eclipse buff, with poorSunTower as the flag.
        Singleton<LevelBuffManager>.Instance.poorSunTower = true;
        Singleton<DamageNumberManager>.Instance.CreateTitleText((LocalizedString)buffNameKey, 1, 5, 1, 0);
        Singleton<DamageNumberManager>.Instance.CreateDescribeText((LocalizedString)startTextKey, 1, 5, 1, 0);
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<LevelBuffManager>.Instance.poorSunTower = false;
    }
}
/// <summary>
/// 增减建造成本的天气
/// </summary>
[Serializable]
public class LevelBuff_MoneyCostRate : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Stores param unchanged as the rate. This class does not reset it on exit.
        Singleton<LevelBuffManager>.Instance.moneyCostRate = param;
    }
}
/// <summary>
/// 增减建造成本的天气
/// </summary>
[Serializable]
public class LevelBuff_RockCostRate : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Same as the money rate, applied to rockCostRate.
        Singleton<LevelBuffManager>.Instance.rockCostRate = param;
    }
}
/// <summary>
/// 增减攻击间隔的天气
/// </summary>
[Serializable]
public class LevelBuff_TowerCDRate : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Stores param as towerCDRate, with no reset on exit.
        Singleton<LevelBuffManager>.Instance.towerCDRate = param;
    }
}
/// <summary>
/// 增减金币峰值的天气
/// </summary>
[Serializable]
public class LevelBuff_GainMoney : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // The (int) cast truncates toward zero, so 2.9 passes 2 and -1.5 passes -1. The amount is
        // given once, on enter, and exit takes nothing back.
        Singleton<LevelDataManager>.Instance.GainMoney((int)param);
    }
}
/// <summary>
/// 增减晶砂峰值的天气
/// </summary>
[Serializable]
public class LevelBuff_GainRock : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Same truncation as GainMoney, applied to GainRock.
        Singleton<LevelDataManager>.Instance.GainRock((int)param);
    }
}
/// <summary>
/// 隐藏调速器的天气
/// </summary>
[Serializable]
public class LevelBuff_HideScaleButton : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Clicks the option at indexOfNormal before DisableSetScale, so the scale chosen here is
        // the one in force while changes are locked. Auto-pause is switched off as well.
        Singleton<UIManager>.Instance.timeScaleController.OnClickButton(Singleton<UIManager>.Instance.timeScaleController.indexOfNormal);
        Singleton<UIManager>.Instance.timeScaleController.DisableSetScale();
        Singleton<LevelMenuController>.Instance.DisableAutoPause();
    }
    public override void OnWeatherExit(float param)
    {
        // Re-enables scale changes and auto-pause, but does not return to the scale that was set
        // before the buff.
        Singleton<UIManager>.Instance.timeScaleController.EnableSetScale();
        Singleton<LevelMenuController>.Instance.EnableAutoPause();
    }
}
/// <summary>
/// 隐藏右上角预选面板的天气
/// </summary>
[Serializable]
public class LevelBuff_HideTimePanel : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        Singleton<UIManager>.Instance.timePanelController.HideInfos();
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<UIManager>.Instance.timePanelController.DisplayInfos();
    }
}
/// <summary>
/// 选择初始防御塔
/// </summary>
[Serializable]
public class LevelBuff_SelectTower : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Acts only on enter, passing false to PauseGame; there is no exit override.
        Singleton<GameManager>.Instance.PauseGame(false);
    }
}
/// <summary>
/// 调整左边界大小
/// </summary>
[Serializable]
public class LevelBuff_MoveLeftBound : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Enter moves the left bound by (int)param and exit by its negation, so the two cancel
        // only when both get the same param: 3 moves +3 and then -3. A fraction such as 2.5 moves
        // 2 each way.
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Left, (int)param, true);
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Left, -(int)param, true);
    }
}
/// <summary>
/// 调整上边界大小
/// </summary>
[Serializable]
public class LevelBuff_MoveUpBound : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Same paired move as the left bound, applied to the upper bound.
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Up, (int)param, true);
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Up, -(int)param, true);
    }
}
/// <summary>
/// 调整右边界大小
/// </summary>
[Serializable]
public class LevelBuff_MoveRightBound : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Same paired move as the left bound, applied to the right bound.
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Right, (int)param, true);
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Right, -(int)param, true);
    }
}
/// <summary>
/// 调整下边界大小
/// </summary>
[Serializable]
public class LevelBuff_MoveDownBound : LevelBuff
{
    public override void OnWeatherEnter(float param)
    {
        // Same paired move as the left bound, applied to the lower bound.
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Down, (int)param, true);
    }
    public override void OnWeatherExit(float param)
    {
        Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Down, -(int)param, true);
    }
}

/// <summary>
/// 天气类增益
/// </summary>
public class LevelBuff_Weather: LevelBuff
{
    /// <summary>
    /// Each list holds one state per level and is indexed by (int)param; a list shorter than the
    /// level adds nothing at that level.
    /// </summary>
    public List<TowerStateData_SO> weatherTowerStateData;
    public List<TowerStateData_SO> towerStateData;
    public List<EnemyStateData_SO> enemyStateData;
    /// <summary>
    /// Holds one optional start-text key per level, indexed the same way.
    /// </summary>
    public List<string> startTextKey;

    public override string CreateName(float param)
    {
        string buffName = (LocalizedString)buffNameKey;
        if(buffName == null)
        {
            return string.Empty;
        }
        // Shows the level one-based: param 0 gives name Lv1, and param 2 gives name Lv3, with any
        // {x} in the name replaced by 2.
        return buffName.Replace("{x}", param.ToString()) + " Lv" + ((int)(param+1)).ToString();
    }
    public override void OnWeatherEnter(float param)
    {
        base.OnWeatherEnter(param);

        // Every entry of each list is removed before the current level's entry is added. A
        // repeated enter that moves from level 0 to 1 therefore replaces the level-0 state instead
        // of stacking both.
        foreach (var state in weatherTowerStateData)
        {
            Singleton<LevelBuffManager>.Instance.RemoveTowerState(state);
        }
        // Bounds check by count: with 3 entries, param 2 adds index 2 and param 3 adds nothing.
        // The lists must not be null, because the foreach above reads them first.
        if (weatherTowerStateData.Count > (int)param)
        {
            Singleton<LevelBuffManager>.Instance.AddTowerState(weatherTowerStateData[(int)param]);
        }
        foreach (var state in towerStateData)
        {
            Singleton<LevelBuffManager>.Instance.RemoveTowerState(state);
        }
        if (towerStateData.Count > (int)param)
        {
            Singleton<LevelBuffManager>.Instance.AddTowerState(towerStateData[(int)param]);
        }
        foreach (var state in enemyStateData)
        {
            Singleton<LevelBuffManager>.Instance.RemoveEnemyState(state);
        }
        if (enemyStateData.Count > (int)param)
        {
            Singleton<LevelBuffManager>.Instance.AddEnemyState(enemyStateData[(int)param]);
        }
        Singleton<DamageNumberManager>.Instance.CreateTitleText((LocalizedString)buffNameKey, 1, 5, 1, 0);
        // If this level has no start-text key, or its text is empty, a single Lv n line is shown.
        // Otherwise the level line and the start text are both shown, with different numeric
        // arguments.
        string startText = startTextKey.Count > (int)param ? (LocalizedString)startTextKey[(int)param] : string.Empty;
        if(string.IsNullOrEmpty(startText))
        {
            Singleton<DamageNumberManager>.Instance.CreateDescribeText("Lv " + ((int)param + 1).ToString(), 1, 5, 1, 0);
        }
        else
        {
            Singleton<DamageNumberManager>.Instance.CreateDescribeText("Lv " + ((int)param + 1).ToString(), 1,2.0f,0.5f, 0);
            Singleton<DamageNumberManager>.Instance.CreateDescribeText(startText, 0.5f,2.0f,1, 0);
        }
    }
    public override void OnWeatherExit(float param)
    {
        base.OnWeatherExit(param);

        // Exit removes every state in all three lists whatever param is, so it does not need the
        // same param as enter.
        foreach (var state in weatherTowerStateData)
        {
            Singleton<LevelBuffManager>.Instance.RemoveTowerState(state);
        }
        foreach (var state in towerStateData)
        {
            Singleton<LevelBuffManager>.Instance.RemoveTowerState(state);
        }
        foreach (var state in enemyStateData)
        {
            Singleton<LevelBuffManager>.Instance.RemoveEnemyState(state);
        }
    }
}
/// <summary>
/// 暴风雪带来的天气
/// </summary>
[Serializable]
public class LevelBuff_Snowy : LevelBuff_Weather
{
    public override void OnWeatherEnter(float param)
    {
        base.OnWeatherEnter(param);
        // The base first applies the level's states and texts, and then snow is enabled at the
        // same level index.
        Singleton<ScreenVFXManager>.Instance.EnableSnow((int)param);
    }
    public override void OnWeatherExit(float param)
    {
        // Snow is turned off before the base removes the states, the reverse of the enter order.
        Singleton<ScreenVFXManager>.Instance.DisableSnow();
        base.OnWeatherExit(param);
    }
}
/// <summary>
/// 大风带来的天气
/// </summary>
[Serializable]
public class LevelBuff_Windy : LevelBuff_Weather
{
    public override void OnWeatherEnter(float param)
    {
        base.OnWeatherEnter(param);
        Singleton<ScreenVFXManager>.Instance.EnableWind((int)param);
    }
    public override void OnWeatherExit(float param)
    {
        // Wind enters in the same order as snow, but on exit the states are removed before the
        // effect is turned off.
        base.OnWeatherExit(param);
        Singleton<ScreenVFXManager>.Instance.DisableWind();
    }
}
/// <summary>
/// 雷暴带来的天气
/// </summary>
[Serializable]
public class LevelBuff_Storm : LevelBuff_Weather
{
    /// <summary>
    /// Lightning strength, timing and count for each level, read at index (int)param.
    /// </summary>
    public float[] attackPower;
    public float[] attackTime;
    public int[] attackCount;
    public override void OnWeatherEnter(float param)
    {
        base.OnWeatherEnter(param);
        Singleton<ScreenVFXManager>.Instance.EnableStorm((int)param);
        // All three arrays must have an entry at (int)param, or this line throws
        // IndexOutOfRangeException after the base has already added states and the storm effect is
        // on.
        Singleton<LevelBuffManager>.Instance.EnableLightning(attackPower[(int)param], attackTime[(int)param], attackCount[(int)param]);
    }
    public override void OnWeatherExit(float param)
    {
        base.OnWeatherExit(param);
        Singleton<ScreenVFXManager>.Instance.DisableStorm();
        Singleton<LevelBuffManager>.Instance.DiabaleLightning();
    }
}
/// <summary>
/// 热浪带来的天气
/// </summary>
[Serializable]
public class LevelBuff_Heatwave : LevelBuff_Weather
{
    public override void OnWeatherEnter(float param)
    {
        // Heatwave adds nothing beyond the shared per-level states and texts.
        base.OnWeatherEnter(param);
    }
    public override void OnWeatherExit(float param)
    {
        base.OnWeatherExit(param);
    }
}
/// <summary>
/// 极夜带来的天气
/// </summary>
[Serializable]
public class LevelBuff_PolarNight : LevelBuff
{
    public string startTextKey;
    public override void OnWeatherEnter(float param)
    {
        // Sets both flags together and shows the title and start text; exit clears both flags and
        // shows nothing.
        Singleton<LevelBuffManager>.Instance.noHealSunTower = true;
        Singleton<LevelBuffManager>.Instance.noDamageSunTower = true;
        Singleton<DamageNumberManager>.Instance.CreateTitleText((LocalizedString)buffNameKey, 1, 5, 1, 0);
        Singleton<DamageNumberManager>.Instance.CreateDescribeText((LocalizedString)startTextKey, 1, 5, 1, 0);
    }

    public override void OnWeatherExit(float param)
    {
        Singleton<LevelBuffManager>.Instance.noHealSunTower = false;
        Singleton<LevelBuffManager>.Instance.noDamageSunTower = false;
    }
}
