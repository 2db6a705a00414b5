/*
 * Reads the level's painted Tilemap when a level loads, copies each recognised tile by name onto
 * one of four instantiated tilemaps, and records a height × width TileType grid whose row 0 is the
 * top row of the compressed cell bounds. Init must run CalculateTilemapBounds before the shadows,
 * the grid and the index conversions are used, and ResetData clears all of this on load and
 * unload. ArrayToWorldPos, WorldToArrayPos and GetTile convert between world positions and [row,
 * column] indexes. Four shadow objects mark the map edges, and MoveBounder shifts one edge by
 * adding to that side's offset and tweening its shadow. The LeftBound/UpBound/RightBound/DownBound
 * properties report the shifted edges.
 */
using DG.Tweening;
using UnityEngine.Tilemaps;
using UnityEngine;

// 负责读取，存储，处理地图数据的类
#region 地图系统
public class MapDataManager : Singleton<MapDataManager>
{

    /// <summary>
    /// Each prefab is instantiated under the level tilemap's parent in Init. CalculateIntMap fills
    /// the ground copy with Ground, Gold and Crystal tiles, and the broken copy with BrokenGround
    /// and Spawner tiles.
    /// </summary>
    public GameObject groundTilemapPrefab; //可建造土地
    public GameObject hillTilemapPrefab; // 高地
    public GameObject seaTilemapPrefab; // 海
    public GameObject brokenTilemapPrefab; // 墙壁
    /// <summary>
    /// Instantiated four times in Init, once for each map edge.
    /// </summary>
    public GameObject shadowPrefab;

    // 关卡数据
    private Tilemap levelTilemap;           // 关卡地图

    // 实例化对象
    private Tilemap groundTilemap;          // 可建造的地图
    private Tilemap hillTilemap;            // 高地
    private Tilemap seaTilemap;             // 海
    private Tilemap brokenTilemap;          // 墙壁
    /// <summary>
    /// Set by Init and moved by MoveBounder; ResetData only drops the references and does not
    /// destroy the objects.
    /// </summary>
    private Transform upBounder;            // 地图上边界
    private Transform downBounder;          // 地图下边界
    private Transform leftBounder;          // 地图左边界
    private Transform rightBounder;         // 地图右边界

    /// <summary>
    /// Each shadow's centre sits this far outside its map edge, and its thickness scale is twice
    /// this value.
    /// </summary>
    public float shadowWidth;               // 安全区渐变区域的宽度

    // 地图边界
    private float[] startPos = new float[4];            // 记录阴影的初始位置（基于Tiemap边界）
    /// <summary>
    /// Raw cellBounds edges after CompressBounds. xMax and yMax are exclusive, so right - left is
    /// the column count and up - down is the row count.
    /// </summary>
    private int leftBound, upBound, rightBound, downBound;
    /// <summary>
    /// Per-side offsets added up by MoveBounder and zeroed by ResetData. The public bound
    /// properties and CheckIsInMap(useDeltaBound: true) use them. A positive value moves that edge
    /// toward the map centre.
    /// </summary>
    private int leftBoundMinus, upBoundMinus, rightBoundMinus, downBoundMinus;
    private int width, height;                // 地图的宽和高


    /// <summary>
    /// Example: leftBound -5 with leftBoundMinus 2 gives -3. UpBound and RightBound subtract their
    /// offsets because those edges move in the negative direction.
    /// </summary>
    public int LeftBound { get { return leftBound + leftBoundMinus; } }
    public int UpBound { get { return upBound - upBoundMinus; } }
    public int RightBound { get { return rightBound - rightBoundMinus; } }
    public int DownBound { get { return downBound + downBoundMinus; } }
    public int Width { get { return width; } }
    public int Height { get { return height; } }

    // 地图的地形
    private TileType[,] tilemap_TileType;       // 地形地图-存储地图数据
    /// <summary>
    /// Indexed [row, column], with row 0 at the top. It is null between ResetData and the next
    /// Init.
    /// </summary>
    public TileType[,] Tilemap_TileType
    {
        get { return tilemap_TileType; }
        set { tilemap_TileType = value; }
    }


    #region 方法
    /// <summary>
    /// Resetting first drops the previous level's references before Init rebuilds everything from
    /// the Tilemaps found in the scene.
    /// </summary>
    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
        Init(FindObjectsOfType<Tilemap>());
    }

    public void OnLevelUnloadEvent()
    {
        ResetData();
    }


    // 重置数据
    public void ResetData()
    {
        // 关卡数据
        levelTilemap = null;

        // This only clears references; the instantiated tilemaps and shadows stay in the scene.
        groundTilemap = hillTilemap = seaTilemap = brokenTilemap = null;
        leftBounder = upBounder = rightBounder = downBounder = null;

        leftBound = upBound = rightBound = downBound = width = height = 0;
        leftBoundMinus = upBoundMinus = rightBoundMinus = downBoundMinus = 0;
        startPos = new float[4];

        Tilemap_TileType = null;
    }

    /// <summary>
    /// 初始化地图
    /// </summary>
    public void Init(Tilemap[] tilemaps)
    {
        // 先遍历寻找是否有关卡数据
        foreach (Tilemap tilemap in tilemaps)
        {
            // After the loop, levelTilemap holds the last Tilemap in the array; no tilemap is
            // filtered out.
            levelTilemap = tilemap;
        }

        //生成边界图
        groundTilemap = Instantiate(groundTilemapPrefab, levelTilemap.transform.parent).GetComponent<Tilemap>();
        // All four copies share the level tilemap's parent, so SetTile with the level's cell
        // coordinates lands on the same cells.
        seaTilemap = Instantiate(seaTilemapPrefab, levelTilemap.transform.parent).GetComponent<Tilemap>();
        hillTilemap = Instantiate(hillTilemapPrefab, levelTilemap.transform.parent).GetComponent<Tilemap>();
        brokenTilemap = Instantiate(brokenTilemapPrefab, levelTilemap.transform.parent).GetComponent<Tilemap>();

        //计算网格状态半径
        CalculateTilemapBounds();

        //计算网格中心
        float midPosX = StartMapMidPos().x;
        // Midpoint of the raw bounds. Example: left -5, right 5, down -3, up 3 gives (0, 0).
        float midPosY = StartMapMidPos().y;

        //生成四个边界提示
        //上
        upBounder = Instantiate(shadowPrefab, new Vector3(midPosX, midPosY + height / 2f + shadowWidth, 0), Quaternion.identity).transform;
        // Example: width 10, height 6, shadowWidth 1 and centre (0, 0) put the up shadow at (0, 4)
        // with scale (20, 2).
        upBounder.transform.localScale = new Vector3(width * 2, shadowWidth * 2, 1);

        //下
        downBounder = Instantiate(shadowPrefab, new Vector3(midPosX, midPosY - height / 2f - shadowWidth, 0), Quaternion.identity).transform;
        downBounder.transform.localScale = new Vector3(width * 2, shadowWidth * 2, 1);

        //左
        leftBounder = Instantiate(shadowPrefab, new Vector3(midPosX - width / 2f - shadowWidth, midPosY, 0), Quaternion.identity).transform;
        // With the same numbers, the left shadow sits at (-6, 0), which is leftBound -
        // shadowWidth, with scale (2, 12).
        leftBounder.transform.localScale = new Vector3(shadowWidth * 2, height * 2, 1);

        //右
        rightBounder = Instantiate(shadowPrefab, new Vector3(midPosX + width / 2f + shadowWidth, midPosY, 0), Quaternion.identity).transform;
        rightBounder.transform.localScale = new Vector3(shadowWidth * 2, height * 2, 1);

        //记录初始位置
        startPos[0] = leftBounder.transform.position.x;
        // Order is [left x, up y, right x, down y]. MoveBounder rebuilds each shadow's position
        // from these values plus the offsets added so far.
        startPos[1] = upBounder.transform.position.y;
        startPos[2] = rightBounder.transform.position.x;
        startPos[3] = downBounder.transform.position.y;


        //实例化地图
        Tilemap_TileType = new TileType[height, width];  //实例化存储网格如何显示的数组（当前建议或者不建议）  

        //根据Tilemap实例化数据
        CalculateIntMap();

        //隐藏Tilemap
        levelTilemap.gameObject.SetActive(false);
    }

    /// <summary>
    /// 计算网格范围
    /// </summary>
    /// <returns></returns>
    public Vector2 StartMapMidPos()
    {
        //计算中心位置(通过左右下上的坐标)
        return new Vector2((leftBound + rightBound) / 2f, (upBound + downBound) / 2f);
    }

    /// <summary>
    ///  根据Tilemap计算map地图
    /// </summary>
    public void CalculateIntMap()
    {
        // Row i counts down from the top and column j counts right from the left. Cell (leftBound
        // + j, upBound - 1 - i) is read because yMax is exclusive. Example: left -5, up 3, i = 0,
        // j = 0 reads cell (-5, 2), the top-left cell.
        for (int i = 0; i < height; ++i)
        {
            for (int j = 0; j < width; ++j)
            {
                // Empty cells and unrecognised tile names keep None, and nothing is copied for
                // them.
                Tilemap_TileType[i, j] = TileType.None;
                Vector3Int cellBounds = new Vector3Int(leftBound + (0 + j), upBound - (0 + i) - 1, 0);
                TileBase tileBase = levelTilemap.GetTile(cellBounds);
                if (tileBase == null)
                    continue;
                // Tiles are matched by asset name. A name can equal at most one of these strings,
                // so at most one branch runs per cell.
                if (tileBase.name == "BrokenGround")
                {
                    brokenTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.BrokenGround;

                }
                if (tileBase.name == "Hill")
                {
                    hillTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.Hill;
                }
                if (tileBase.name == "Sea")
                {
                    seaTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.Sea;
                }
                if (tileBase.name == "Ground")
                {
                    groundTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.Ground;
                }
                // Gold and Crystal are drawn on the ground copy but keep their own TileType.
                if (tileBase.name == "Gold")
                {
                    groundTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.Gold;
                }
                if (tileBase.name == "Crystal")
                {
                    groundTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.Crystal;
                }
                // Spawner tiles are drawn on the broken copy but keep their own TileType.
                if (tileBase.name == "Spawner")
                {
                    brokenTilemap.SetTile(cellBounds, tileBase);
                    Tilemap_TileType[i, j] = TileType.Spawner;
                }
            }
        }

    }

    /// <summary>
    ///  数组坐标转世界坐标 
    /// </summary>
    /// <param name="line"></param>
    /// <param name="colume"></param>
    /// <returns></returns>
    public Vector2 ArrayToWorldPos(int line, int colume)
    {
        return new Vector2(leftBound + 0.5f + colume, upBound - 0.5f - line);
    }

    /// <summary>
    /// 世界坐标转数组坐标
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public Vector2Int WorldToArrayPos(Vector2 worldPos)
    {
        // Returns x = column and y = row, the reverse of ArrayToWorldPos's (line, column) order.
        // Example: (-4.5, 2.5) with left -5 and up 3 gives floor(0.5), floor(0.5), which is (0,
        // 0). Positions off the map give negative or too-large indexes, with no clamping.
        return new Vector2Int(
            Mathf.FloorToInt(worldPos.x - leftBound),
            Mathf.FloorToInt(-(worldPos.y - upBound))
            );
    }

    /// <summary>
    /// 获取世界坐标对应的中心坐标
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public Vector2 WorldPosToGirdMedium(Vector2 worldPos)
    {
        // The row (.y) is passed as line and the column (.x) as colume. This snaps any point to
        // the centre of its cell.
        return ArrayToWorldPos(WorldToArrayPos(worldPos).y, WorldToArrayPos(worldPos).x);
    }

    /// <summary>
    /// 检查是否在map内
    /// </summary>
    public bool CheckIsInMap(int i, int j, bool useDeltaBound)
    {
        // With offsets, valid rows run from upBoundMinus to height - downBoundMinus - 1. Example:
        // height 6, upBoundMinus 1, downBoundMinus 2 allows rows 1 to 3. Columns follow the same
        // rule. Without offsets, the whole array is valid.
        if (useDeltaBound)
            return i >= upBoundMinus && i < (upBound - downBound - downBoundMinus)
                    && j >= leftBoundMinus && j < (rightBound - leftBound - rightBoundMinus);
        else
            return i >= 0 && i < (upBound - downBound)
                    && j >= 0 && j < (rightBound - leftBound);
    }

    /// <summary>
    /// 计算网格的范围和半径
    /// </summary>
    public void CalculateTilemapBounds()
    {
        // Shrinks cellBounds to the painted cells, so empty margins do not become rows or columns.
        levelTilemap.CompressBounds();
        leftBound = levelTilemap.cellBounds.xMin;         // 左下角点x坐标
        upBound = levelTilemap.cellBounds.yMax;           // 右上角点y坐标
        rightBound = levelTilemap.cellBounds.xMax;        // 右上角点x坐标
        downBound = levelTilemap.cellBounds.yMin;         // 左下角点y坐标
        width = (rightBound - leftBound);
        height = (upBound - downBound);
    }

    /// <summary>
    /// 使用世界坐标获取该点的地形情况
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public TileType GetTile(Vector2 worldPos)
    {
        // Converts through the singleton instance, then rejects indexes outside the full array.
        // The edge offsets are not checked here.
        int i = MapDataManager.Instance.WorldToArrayPos(worldPos).y;
        int j = MapDataManager.Instance.WorldToArrayPos(worldPos).x;
        if (i < 0 || i >= MapDataManager.Instance.Height
           || j < 0 || j >= MapDataManager.Instance.Width)
        {
            return TileType.None;
        }
        return Tilemap_TileType[i, j];
    }


    /// <summary>
    /// 移动边界
    /// </summary>
    /// <param name="dir"></param>
    public void MoveBounder(BounderDir dir, int value, bool useAnime = true)
    {
        // 如果不是第一天每个区域的第一轮 播放音效 播放区域扩大音效
        if (LevelStateManager.Instance.CurrentLevelState != LevelState.Preparation
           || LevelTimeManager.Instance.CurrentDay != 0
           || LevelTimeManager.Instance.TimeState != TimeState.Day)
        {


            // The flash and sound are skipped only during the daytime Preparation state of day 0,
            // or when useAnime is false.
            if (useAnime)
            {
                // 过场动画
                ScreenVFXManager.Instance.Flash(
                    ScreenVFXManager.Instance.defaultFlashColor,
                    .3f
                );

                AudioManager.Instance.PlaySoundEffect(
                AudioType.SE, AudioManager.Instance.audioData.newAreaMoving);
            }
        }

        // With useAnime false, the tween duration is 0, so the shadow jumps to its target.
        float animeDuration = 2f;

        // Example: startPos[0] -6, leftBoundMinus 0, value 2. The shadow is set to x -6, tweens to
        // -4, and the offset becomes 2. With leftBound -5, LeftBound becomes -3. SetUpdate(true)
        // makes the tween ignore Time.timeScale.
        if (dir == BounderDir.Left)
        {
            //先设置阴影位置为最近位置
            leftBounder.transform.position = new Vector3(startPos[0] + leftBoundMinus, leftBounder.transform.position.y, leftBounder.transform.position.z);

            //再移动到远处
            leftBounder.DOMoveX(leftBounder.transform.position.x + value, useAnime ? animeDuration : 0)
                          .SetEase(Ease.InCubic)
                          .SetUpdate(true)
                          .OnComplete(() => { MoveBounderAnime(useAnime); });

            // The offset changes at once, so bound queries see the new edge before the tween
            // finishes.
            leftBoundMinus += value;
        }

        // The up shadow starts at its start y minus the offset and moves down by value, matching
        // UpBound's subtraction.
        if (dir == BounderDir.Up)
        {
            //先设置阴影位置为最近位置
            upBounder.transform.position = new Vector3(upBounder.transform.position.x, startPos[1] - upBoundMinus, upBounder.transform.position.z);

            //再移动到远处
            upBounder.DOMoveY(upBounder.transform.position.y - value, useAnime ? animeDuration : 0)
                          .SetEase(Ease.InCubic)
                          .SetUpdate(true)
                          .OnComplete(() => { MoveBounderAnime(useAnime); });

            upBoundMinus += value;
        }

        // The right shadow moves in negative x, mirroring the left branch.
        if (dir == BounderDir.Right)
        {
            //先设置阴影位置为最近位置
            rightBounder.transform.position = new Vector3(startPos[2] - rightBoundMinus, rightBounder.transform.position.y, rightBounder.transform.position.z);

            //再移动到远处
            rightBounder.DOMoveX(rightBounder.transform.position.x - value, useAnime ? animeDuration : 0)
                          .SetEase(Ease.InCubic)
                          .SetUpdate(true)
                          .OnComplete(() => { MoveBounderAnime(useAnime); });

            rightBoundMinus += value;
        }

        // The down shadow moves in positive y, mirroring the up branch.
        if (dir == BounderDir.Down)
        {
            //先设置阴影位置为最近位置
            downBounder.transform.position = new Vector3(downBounder.transform.position.x, startPos[3] + downBoundMinus, downBounder.transform.position.z);

            //再移动到远处
            downBounder.DOMoveY(downBounder.transform.position.y + value, useAnime ? animeDuration : 0)
                          .SetEase(Ease.InCubic)
                          .SetUpdate(true)
                          .OnComplete(() => { MoveBounderAnime(useAnime); });

            downBoundMinus += value;
        }
    }

    /// <summary>
    /// 移动动画
    /// </summary>
    /// <param name="useAnime"></param>
    public void MoveBounderAnime(bool useAnime)
    {
        // 如果不是第一天每个区域的第一轮 播放音效 播放区域扩大音效
        if (LevelStateManager.Instance.CurrentLevelState != LevelState.Preparation
           || LevelTimeManager.Instance.CurrentDay != 0
           || LevelTimeManager.Instance.TimeState != TimeState.Day)
        {
            // Runs when a shadow tween completes and uses the same state condition as MoveBounder,
            // giving a second sound and flash.
            if (useAnime)
            {
                AudioManager.Instance.PlaySoundEffect(
                    AudioType.SE, AudioManager.Instance.audioData.newAreaDisplay);

                ScreenVFXManager.Instance.Flash(
                ScreenVFXManager.Instance.defaultFlashColor,
                0.3f);
            }
        }

    }
    #endregion
}
#endregion
