/*
 * Subscribes to the static LevelEventHander events on enable and unsubscribes on disable, then
 * passes each event on to the per-system managers held in its fields. The call order inside each
 * handler is the order in which those managers see the event. For example, when tower selection
 * ends, the state becomes Fight before the start sound plays. Some arguments are not passed on:
 * the first-selection flag when tower selection ends and the selfKill flag on level over.
 */
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    /// <summary>
    /// Each field must be assigned before this component is enabled, because the handlers call them
    /// without null checks.
    /// </summary>
    public LevelDataManager levelDataManager;
    public LevelTimeManager levelTimeManager;
    public LevelStateManager levelStateManager;
    public LevelSpawnManager levelSpawnManager;
    /// <summary>
    /// Go by the types: levelAudioManager holds the LevelEventManager and levelWeatherManager holds
    /// a LevelBuffEventManager.
    /// </summary>
    public LevelEventManager levelAudioManager;
    public LevelBuffEventManager levelWeatherManager;
    public LevelBuffManager levelBuffManager;
    private void OnEnable()
    {
        LevelEventHander.LevelLoadedEvent += OnLevelLoadedEvent;
        LevelEventHander.LevelStartEvent += OnLevelStartEvent;
        LevelEventHander.LevelOverEvent += OnLevelOverEvent;
        LevelEventHander.StartNewDayEvent += OnStartNewDayEvent;
        LevelEventHander.TimeStateChangeEvent += OnTimeStateChangeEvent;
        LevelEventHander.SpawnFirstEnemyEvent += OnSpawnFirstEnemyEvent;
        LevelEventHander.StartSelectTowerEvent += OnStartSelectTowerEvent;
        LevelEventHander.EndSelectTowerEvent += OnEndSelectTowerEvent;
        LevelEventHander.TechUpgradeEvent += OnTechUpgradeEvent;

    }


    /// <summary>
    /// Removing the same handlers stops the static events from calling this instance after it is
    /// disabled, and it avoids double subscription when it is enabled again.
    /// </summary>
    private void OnDisable()
    {
        LevelEventHander.LevelLoadedEvent -= OnLevelLoadedEvent;
        LevelEventHander.LevelStartEvent -= OnLevelStartEvent;
        LevelEventHander.LevelOverEvent -= OnLevelOverEvent;
        LevelEventHander.StartNewDayEvent -= OnStartNewDayEvent;
        LevelEventHander.TimeStateChangeEvent -= OnTimeStateChangeEvent;
        LevelEventHander.SpawnFirstEnemyEvent -= OnSpawnFirstEnemyEvent;
        LevelEventHander.StartSelectTowerEvent -= OnStartSelectTowerEvent;
        LevelEventHander.EndSelectTowerEvent -= OnEndSelectTowerEvent;
        LevelEventHander.TechUpgradeEvent -= OnTechUpgradeEvent;
    }

    private void OnTechUpgradeEvent(int level)
    {
        levelDataManager.OnTechUpgradeEvent(level);
    }

    private void OnStartSelectTowerEvent(bool first)
    {
        levelStateManager.OnStartSelectTowerEvent(first);

    }

    private void OnEndSelectTowerEvent(bool firstSelect)
    {
        levelStateManager.OnEndSelectTowerEvent();
        levelAudioManager.OnEndSelectTowerEvent();
    }

    private void OnSpawnFirstEnemyEvent()
    {
        levelAudioManager.OnSpawnFirstEnemyEvent();
    }

    private void OnStartNewDayEvent(int day)
    {
        // The time manager clears its per-day reached flags before the event manager shows any day
        // banner.
        levelTimeManager.OnStartNewDayEvent(day);
        levelAudioManager.OnStartNewDatEvent(day);

    }
    /// <summary>
    /// Order: buff events first, then spawning, then music and info panels.
    /// </summary>
    private void OnTimeStateChangeEvent(int day, TimeState timeState)
    {
        levelWeatherManager.OnTimeStateChangeEvent(day, timeState);
        levelSpawnManager.OnTimeStateChangeEvent(day, timeState);
        levelAudioManager.OnTimeStateChangeEvent(day, timeState);
    }
    /// <summary>
    /// levelBuffManager is not told about level over; it only receives the load event.
    /// </summary>
    private void OnLevelOverEvent(bool isVictory, bool selfKill)
    {
        levelTimeManager.OnLevelOverEvent(isVictory);
        levelStateManager.OnLevelOverEvent(isVictory);
        levelSpawnManager.OnLevelOverEvent(isVictory);
        levelAudioManager.OnLevelOverEvent(isVictory);
        levelWeatherManager.OnLevelOverEvent(isVictory);

    }
    private void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        levelWeatherManager.OnLevelLoadedEvent(levelData);
        // Called before the time manager, whose load handler reads
        // LevelDataManager.Instance.LevelData_SO.
        levelDataManager.OnLevelLoadedEvent(levelData);
        levelTimeManager.OnLevelLoadedEvent(levelData);
        levelStateManager.OnLevelLoadedEvent(levelData);
        levelSpawnManager.OnLevelLoadedEvent(levelData);
        levelAudioManager.OnLevelLoadedEvent(levelData);
        levelBuffManager.OnLevelLoadedEvent(levelData);

    }
    private void OnLevelStartEvent(LevelData_SO levelData)
    {
        levelWeatherManager.OnLevelStartEvent(levelData);
        levelDataManager.OnLevelStartEvent(levelData);
        // The time manager's start handler raises the day-0 and Morning events, so these reach the
        // spawn and event managers before their own start handlers below are called.
        levelTimeManager.OnLevelStartEvent(levelData);
        levelStateManager.OnLevelStartEvent(levelData);
        levelSpawnManager.OnLevelStartEvent(levelData);
        levelAudioManager.OnLevelStartEvent(levelData);
    }


}
