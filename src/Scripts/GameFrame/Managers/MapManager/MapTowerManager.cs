/*
 * Tracks towers on the map grid. Two arrays run parallel to MapDataManager's TileType grid and
 * hold each cell's tower name and Tower, and a dictionary groups the registered towers by name.
 * Init sizes the arrays from MapDataManager's Height and Width, so it must run after that manager
 * has loaded the level. Lookups and CanBuild check cells against the offset-shrunk area, while
 * AddTower and DelTower check the full array. BuildTower and SellTower combine grid registration
 * with money, audio and VFX.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class MapTowerManager : Singleton<MapTowerManager>
{
    // 地图上方的数据
    Dictionary<string, List<Tower>> mapTowers = new();

    // 地图建造的塔类型
    private List<string> buildTowerList = new();

    // 地图数据,存储每一块网格上面的信息
    private string[,] towermap_Name;               // 塔地图-存储地图网格上实例化的塔名称,为了方便查找
    /// <summary>
    /// Kept in step with towermap_Name. An empty name marks a free cell, which CanBuild and
    /// DelTower test for.
    /// </summary>
    private Tower[,] towermap_Tower;               // 塔地图-存储地图网格上实例化的塔

    public string[,] Towermap_Type
    {
        get { return towermap_Name; }
        set { towermap_Name = value; }
    }

    public Tower[,] Towermap_Tower
    {
        get { return towermap_Tower; }
        set { towermap_Tower = value; }
    }

    /// <summary>
    /// Maps a tower name to the towers registered under it. GetTowerByType and GetTowerCount add an
    /// empty list for unknown names instead of failing on a missing key.
    /// </summary>
    public Dictionary<string, List<Tower>> MapTowers { get => mapTowers; set => mapTowers = value; }
    /// <summary>
    /// Distinct names of towers built through BuildTower; each name is added once.
    /// </summary>
    public List<string> BuildTowerList { get => buildTowerList; set => buildTowerList = value; }



    #region 方法
    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        // Resetting first drops the previous level's arrays and dictionaries before Init sizes new
        // ones from the current map.
        ResetData();
        Init(FindObjectsOfType<Tower>());
    }

    public void OnLevelUnloadEvent()
    {
        ResetData();
    }

    public void ResetData()
    {
        Towermap_Type = null;
        Towermap_Tower = null;

        MapTowers = new();

        BuildTowerList = new();
    }

    public void Init(Tower[] towers)
    {
        // 初始化地图信息
        Towermap_Type = new string[MapDataManager.Instance.Height, MapDataManager.Instance.Width];
        Towermap_Tower = new Tower[MapDataManager.Instance.Height, MapDataManager.Instance.Width];

        for (int i = 0; i < MapDataManager.Instance.Height; ++i)
        {
            for (int j = 0; j < MapDataManager.Instance.Width; ++j)
            {
                // A new string array holds nulls. Filling it with string.Empty lets the equality
                // checks in CanBuild and DelTower recognise free cells.
                towermap_Name[i, j] = string.Empty;
            }
        }

        //提取已经有的塔
        foreach (Tower tower in towers)
        {
            // Towers already in the scene are registered at their own positions. AddTower skips
            // any tower outside the full array.
            AddTower(tower.transform.position, tower);       //中心位置处添加塔
        }
    }


    #region 地图对象数据的方法

    /// <summary>
    /// 根据网格获取上面的塔
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public Tower GetTower(Vector2 worldPos)
    {
        int i = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int j = MapDataManager.Instance.WorldToArrayPos(worldPos).x;
        // The || short-circuit prevents indexing an out-of-range cell. A cell outside the shrunk
        // area returns null even if a tower is stored there.
        if (!MapDataManager.Instance.CheckIsInMap(i, j, true)
            || Towermap_Tower[i, j] == null)
        {
            return null;
        }
        return Towermap_Tower[i, j];
    }

    /// <summary>
    /// i is the row and j the column. Out-of-area indexes return null.
    /// </summary>
    public Tower GetTower(int i, int j)
    {
        if (!MapDataManager.Instance.CheckIsInMap(i, j, true))
        {
            return null;
        }
        return Towermap_Tower[i, j];
    }

    /// <summary>
    /// 根据网格中心获取周围9宫格内的塔列表
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="lenght"></param>
    /// <returns></returns>
    public List<Tower> GetTowersBySquare(Vector2 worldPos, int lenght = 1)
    {
        // lenght 1 scans 3 × 3 cells including the centre, and lenght 2 scans 5 × 5. Empty cells
        // and cells outside the shrunk area are skipped.
        List<Tower> towers = new List<Tower>();
        int Ui = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int Uj = MapDataManager.Instance.WorldToArrayPos(worldPos).x;

        for (int i = -lenght; i <= lenght; ++i)
        {
            for (int j = -lenght; j <= lenght; ++j)
            {
                Tower tower = GetTower(Ui + i, Uj + j);

                if (tower == null)
                    continue;

                towers.Add(tower);
            }
        }

        return towers;
    }

    /// <summary>
    /// 根据网格中心获取周围9宫格内的影响塔字典
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="lenght"></param>
    /// <returns></returns>
    public Dictionary<string, int> GetTowerCountBySquare(Vector2 worldPos, int lenght)
    {
        // Counts towers per name in the square. Example: two towers named A and one named B give
        // {A: 2, B: 1}.
        Dictionary<string, int> towers = new Dictionary<string, int>();
        int Ui = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int Uj = MapDataManager.Instance.WorldToArrayPos(worldPos).x;

        for (int i = -lenght; i <= lenght; ++i)
        {
            for (int j = -lenght; j <= lenght; ++j)
            {
                Tower tower = GetTower(Ui + i, Uj + j);

                if (tower == null)
                    continue;

                if (!towers.ContainsKey(tower.TowerData.towerName))
                {
                    towers.Add(tower.TowerData.towerName, 0);
                }

                towers[tower.TowerData.towerName]++;
            }
        }

        return towers;
    }

    /// <summary>
    /// 根据网格中心获取周围上下左右的塔
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public List<Tower> GetAdjacentTowers(Vector2 worldPos)
    {
        List<Tower> towers = new List<Tower>();
        // Offsets are (row, column): below, left, above, right. Row +1 is one cell lower because
        // row 0 is the top. Results come back in this order.
        int[,] towerOffsets = { { 1, 0 }, { 0, -1 }, { -1, 0 }, { 0, 1 } };
        int Ui = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int Uj = MapDataManager.Instance.WorldToArrayPos(worldPos).x;

        for (int i = 0; i < 4; ++i)
        {
            Tower tower = GetTower(Ui + towerOffsets[i, 0], Uj + towerOffsets[i, 1]);

            if (tower == null)
                continue;

            towers.Add(tower);
        }

        return towers;
    }

    /// <summary>
    /// 添加塔信息
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="tower"></param>
    public void AddTower(Vector2 worldPos, Tower tower)
    {
        int i = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int j = MapDataManager.Instance.WorldToArrayPos(worldPos).x;
        // Checks the full array, not the shrunk area, so a tower can be recorded in a cell that
        // CanBuild would reject.
        if (!MapDataManager.Instance.CheckIsInMap(i, j, false))
            return;

        // The name and the Tower are written together so both arrays describe the same cell.
        towermap_Name[i, j] = tower.TowerData.towerName;
        towermap_Tower[i, j] = tower;

        // 塔的数据
        if (!MapTowers.ContainsKey(tower.TowerData.towerName))
        {
            MapTowers.Add(tower.TowerData.towerName, new List<Tower>());
        }

        MapTowers[tower.TowerData.towerName].Add(tower);
    }

    /// <summary>
    /// 删除塔信息
    /// </summary>
    /// <param name="worldPos"></param>
    public void DelTower(Vector2 worldPos)
    {
        int i = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int j = MapDataManager.Instance.WorldToArrayPos(worldPos).x;
        if (!MapDataManager.Instance.CheckIsInMap(i, j, false))
            return;

        // An empty name means the cell has no tower, so there is nothing to remove.
        if (towermap_Name[i, j] == string.Empty)
            return;

        // 塔的数据
        if (MapTowers.ContainsKey(towermap_Tower[i, j].TowerData.towerName))
        {
            // List.Remove removes the first entry holding this tower reference.
            MapTowers[towermap_Tower[i, j].TowerData.towerName].Remove(towermap_Tower[i, j]);
        }

        towermap_Name[i, j] = string.Empty;
        towermap_Tower[i, j] = null;
    }

    /// <summary>
    /// 建造塔的工具方法
    /// </summary>
    /// <param name="mousePos"></param>
    public GameObject BuildTower(GameObject towerPrefab, Vector2 mousePos, bool gainMoney = true, bool nameText = true)
    {
        // 扣除金额
        if (gainMoney)
        {
            // Cost is buildCost × moneyCostRate, truncated to int and negated. Example: 100 × 0.8
            // deducts 80.
            LevelDataManager.Instance.GainMoney(-(int)(towerPrefab.GetComponent<Tower>().TowerData.buildCost * LevelBuffManager.Instance.moneyCostRate));
        }


        GameObject towerObj = null;
        // The tower is placed at the centre of the cell under mousePos. AddTower's own conversion
        // of mousePos maps to the same cell.
        towerObj = Instantiate(towerPrefab, MapDataManager.Instance.WorldPosToGirdMedium(mousePos), Quaternion.identity);

        AddTower(mousePos, towerObj.GetComponent<Tower>());

        // Removes the "(Clone)" suffix Unity adds to instantiated object names.
        towerObj.name = towerObj.name.Replace("(Clone)", string.Empty);

        // OnBuild runs after the tower is already registered in the grid.
        towerObj.GetComponent<Tower>().OnBuild(nameText);

        if (!BuildTowerList.Contains(towerObj.GetComponent<Tower>().TowerData.towerName))
        {
            BuildTowerList.Add(towerObj.GetComponent<Tower>().TowerData.towerName);
        }

        return towerObj;
    }

    public void SellTower(Tower tower)
    {
        // Refund is ceil(total × rate / 10) × 10, where rate is 1.0 during the first preparation
        // and the configured sell rate otherwise. Example: total 150 with rate 0.5 gives ceil(7.5)
        // × 10 = 80.
        LevelDataManager.Instance.GainMoney(Mathf.CeilToInt(tower.TotalMoneyCost *
            (LevelStateManager.Instance.IsFirstPrepare() ? 1.0f : ConstManager.Instance.towerConstConfig.sellFundsRate) / 10) * 10);

        LevelDataManager.Instance.GainRock(tower.TotalRockCost);

        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.towerSell);

        // Stops tweens on the transform and the SpriteRenderer before the object is destroyed.
        tower.transform.DOKill();
        tower.GetComponent<SpriteRenderer>().DOKill();

        //播放VFX， 开始找到目标实时移动之类的VFX使用InitVFX
        VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.towerSell,
                                    tower.transform.position,
                                    Vector2.right);

        // 删除塔
        Destroy(tower.gameObject);

        // Unity's Destroy takes effect after the current frame's update, so the transform is still
        // readable here to clear the cell.
        DelTower(tower.transform.position);
    }

    #endregion


    /// <summary>
    /// BuildTower的检查方法
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="tileTypes"></param>
    /// <returns></returns>
    public bool CanBuild(Vector2 worldPos, List<TileType> tileTypes)
    {
        // Building needs the cell inside the shrunk area, a terrain type in the allowed list, and
        // no tower name recorded.
        int i = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int j = MapDataManager.Instance.WorldToArrayPos(worldPos).x;
        if (!MapDataManager.Instance.CheckIsInMap(i, j, true))
            return false;
        return tileTypes.Contains(MapDataManager.Instance.Tilemap_TileType[i, j])
               && Towermap_Type[i, j] == string.Empty;
    }

    /// <summary>
    /// 根据类型获取塔
    /// </summary>
    /// <param name="typeName"></param>
    public List<Tower> GetTowerByType(string typeName)
    {
        // Returns the stored list itself, so changes to it change MapTowers.
        if (!MapTowers.ContainsKey(typeName))
        {
            MapTowers.Add(typeName, new List<Tower>());
        }

        return MapTowers[typeName];
    }

    /// <summary>
    /// 根据名称获取数量
    /// </summary>
    /// <param name="towerName"></param>
    /// <returns></returns>
    public int GetTowerCount(string towerName)
    {
        // An unknown name gets an empty list and a count of 0.
        if (!MapTowers.ContainsKey(towerName))
        {
            MapTowers.Add(towerName, new List<Tower>());
        }
        return MapTowers[towerName].Count;
    }
    #endregion
}
