/*
 * A static hub of level-wide notifications: each event has a matching Call method that raises it
 * with the given arguments and does nothing when no handler is subscribed. Publishers call the
 * Call methods and listeners subscribe to the events, so neither needs a reference to the other.
 * Handlers run synchronously in the order they were added, and an exception in one stops the rest.
 * Because the fields are static, subscriptions persist across scenes until they are removed.
 */
using System;

public static class LevelEventHander
{
    // 加载关卡
    public static event Action<LevelData_SO> LevelLoadedEvent;
    public static void CallLevelLoadedEvent(LevelData_SO levelData)
    {
        // ?. reads the delegate once, so a handler that unsubscribes during the call cannot cause
        // a null reference at this point.
        LevelLoadedEvent?.Invoke(levelData);
    }
    // 启用建造面板UI
    public static event Action<LevelData_SO> EnableUIEvent;
    public static void CallEnableUIEvent(LevelData_SO levelData)
    {
        EnableUIEvent?.Invoke(levelData);
    }
    // 刷新选择按钮情况
    public static event Action RefreshBuildButtonEvent;
    public static void CallRefreshBuildButtonEvent()
    {
       RefreshBuildButtonEvent?.Invoke();
    }
    // 防御塔死亡
    public static event Action<Tower> TowerDeathEvent;
    public static void CallTowerDeathEvent(Tower tower)
    {
        TowerDeathEvent?.Invoke(tower);
    }
    // 防御塔恢复生命
    public static event Action<Tower> TowerGainHpEvent;
    public static void CallTowerGainHpEvent(Tower tower)
    {
        TowerGainHpEvent?.Invoke(tower);
    }
    // 更新游戏金币
    public static event Action<int> MoneyUpdateEvent;
    public static void CallMoneyUpdateEvent(int currentNumber)
    {
        MoneyUpdateEvent?.Invoke(currentNumber);
    }
    // 更新游戏Rock
    public static event Action<int> RockUpdateEvent;
    public static void CallRockUpdateEvent(int currentNumber)
    {
        RockUpdateEvent?.Invoke(currentNumber);
    }
    // 更新游戏时间
    public static event Action<float> TimeUpdateEvent;
    public static void CallTimeUpdateEvent(float second)
    {
        TimeUpdateEvent?.Invoke(second);
    }
    // 游戏当日结束
    public static event Action<bool> DisableUIEvent;
    public static void CallUIDisableEvent(bool isVictory)
    {
        DisableUIEvent?.Invoke(isVictory);
    }
    // 启动新的一天
    public static Action<int> StartNewDayEvent;
    /// <summary>
    /// StartNewDayEvent is a plain public field rather than an event, so outside code can also
    /// invoke it directly or replace all its subscribers with =. This method is only one way to
    /// raise it.
    /// </summary>
    public static void CallStartNewDayEvent(int day)
    {
        StartNewDayEvent?.Invoke(day);
    }
    // 修改当天时间
    public static Action<int, TimeState> TimeStateChangeEvent;
    /// <summary>
    /// TimeStateChangeEvent is also a plain field with the same exposure; the day and state are
    /// passed through unchanged.
    /// </summary>
    public static void CallTimeStateChangeEvent(int day, TimeState timeState)
    {
        TimeStateChangeEvent?.Invoke(day, timeState);
    }
    // 关卡开始
    public static event Action<LevelData_SO> LevelStartEvent;
    public static void CallLevelStartEvent(LevelData_SO levelData)
    {
        LevelStartEvent?.Invoke(levelData);
    }
    // 关卡准备卸载
    public static event Action<bool,bool> LevelOverEvent;
    /// <summary>
    /// Both flags are forwarded in the order isVictory, selfKill.
    /// </summary>
    public static void CallLevelOverEvent(bool isVictory,bool selfKill)
    {
        LevelOverEvent?.Invoke(isVictory, selfKill);
    }
    // 关卡卸载
    public static event Action LevelUnloadEvent;
    public static void CallLevelUnloadEvent()
    {
        LevelUnloadEvent?.Invoke();
    }
    // 第一只生成的敌人
    public static event Action SpawnFirstEnemyEvent;
    public static void CallSpawnFirstEnemyEvent()
    {
        SpawnFirstEnemyEvent?.Invoke();
    }
    // 天气变化事件
    public static event Action WeatherChangeEvent;
    public static void CallWeatherChangeEvent()
    {
        WeatherChangeEvent?.Invoke();
    }
    // 开始展示可选择的塔
    public static event Action<bool> StartSelectTowerEvent;
    public static void CallStartSelectTowerEvent(bool first)
    {
        StartSelectTowerEvent?.Invoke(first);
    }
    // 结束展示可选择的塔
    public static event Action<bool> EndSelectTowerEvent;
    public static void CallEndSelectTowerEvent(bool first)
    {
        EndSelectTowerEvent?.Invoke(first);
    }
    // 科技升级
    public static event Action<int> TechUpgradeEvent;
    public static void CallTechUpgradeEvent(int level)
    {
        TechUpgradeEvent?.Invoke(level);
    }
}
