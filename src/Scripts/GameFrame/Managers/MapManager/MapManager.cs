/*
 * Subscribes to the level load and unload events while enabled and forwards them to the three map
 * managers. On load, the data manager runs first because the tower and grid managers read its
 * bounds and size. Unload resets only the data and tower managers.
 */
using UnityEngine;

public class MapManager : Singleton<MapManager>
{
    [Header("地图额外绘制")]
    public MapDataManager mapDataManager;   //地图数据管理器
    public MapTowerManager mapTowerManager; //地图对象数据
    public MapGirdManager mapGirdManager;   //地图网格绘制

    /// <summary>
    /// Pairing += here with -= in OnDisable means disabling and re-enabling never leaves duplicate
    /// handlers.
    /// </summary>
    private void OnEnable()
    {
        LevelEventHander.LevelLoadedEvent += OnLevelLoadedEvent;
        LevelEventHander.LevelUnloadEvent += OnLevelUnloadEvent;
    }

    private void OnDisable()
    {
        LevelEventHander.LevelLoadedEvent -= OnLevelLoadedEvent;
        LevelEventHander.LevelUnloadEvent -= OnLevelUnloadEvent;
    }

    private void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        mapDataManager.OnLevelLoadedEvent(levelData);
        mapTowerManager.OnLevelLoadedEvent(levelData);
        mapGirdManager.OnLevelLoadedEvent(levelData);
    }

    private void OnLevelUnloadEvent()
    {
        mapDataManager.OnLevelUnloadEvent();
        mapTowerManager.OnLevelUnloadEvent();
    }
}
