/*
 * Drives level 1-1 through scripted pointer input and engine time, then checks the battle that
 * follows. A tower built by clicking kills enemies, the days advance, and a win records the clear,
 * grants the Wall tower and returns to the map scene. An unloaded level spawns no more enemies,
 * and a built tower's details switch language, then the tower is upgraded and sold with the
 * matching money. Each test begins with StartGame and Fight, then reads the managers' singleton
 * instances to check their state.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using static TestGame;

public class BattleTests
{
    [Fact]
    public void FirstLevelArrowTowerKillsEnemiesTheDaysPassAndTheWinGivesTheReward()
    {
        StartGame();
        Fight("1-1", 0, "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "wait 40");

        // The tower is looked up at the same point, (0.5, 1.5), that the mouse was placed on
        // before the down and up presses.
        Tower arrowTower = MapTowerManager.Instance.GetTower(new Vector2(0.5f, 1.5f));
        Assert.Equal("ArrowTower", arrowTower.TowerData.towerName);
        Assert.Equal(0, LevelTimeManager.Instance.CurrentDay);
        Assert.True(LevelDataManager.Instance.EnemyKillCount > 0);

        Engine.Run(22f);
        Assert.Equal(1, LevelTimeManager.Instance.CurrentDay);

        Engine.Run(70f);
        Assert.True(GameDataManager.Instance.IsLevelCleared("Level 1-1"));
        Assert.Contains(GameDataManager.Instance.playerTowers, t => t.name == "Wall");
        Assert.Equal(ConstManager.Instance.gameConstConfig.mapSceneIndex, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        // A level map with an empty cell: the cells after it are read too.
        Tilemap map = new GameObject("Map").AddComponent<Tilemap>();
        Tile ground = ScriptableObject.CreateInstance<Tile>();
        ground.name = "Ground";
        map.SetTile(new Vector3Int(0, 0, 0), ground);
        // Cell (1, 0) is left without a tile between the two grounds, and the point (2.5, 0.5)
        // lies in cell (2, 0).
        map.SetTile(new Vector3Int(2, 0, 0), ground);
        MapDataManager.Instance.Init(new[] { map });
        Assert.Equal(TileType.Ground, MapDataManager.Instance.GetTile(new Vector2(2.5f, 0.5f)));
    }

    [Fact]
    public void ALostLevelSpawnsNoMoreOfTheWaveItWasSpawning()
    {
        StartGame();
        Fight("1-1", 0);
        while (Object.FindObjectsOfType<Enemy>().Length == 0) Engine.Step();
        int enemies = Object.FindObjectsOfType<Enemy>().Length;

        Play("call GameManager.UnloadLevel false false false", "wait 2");
        // The enemy count taken before the unload must still hold after two more seconds of play.
        Assert.Equal(enemies, Object.FindObjectsOfType<Enemy>().Length);
    }

    [Fact]
    public void ArrowTowerIsUpgradedThroughItsUpgradeButtonAndSold()
    {
        StartGame();
        Fight("1-1", 0, "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "wait 18", "click Pause",
            "mouse 4.5 0.5", "down 0", "up 0", "enter TowerElementInfo(Clone)#1");
        var describe = Object.FindObjectOfType<DescribePanelController>();
        Assert.Equal(("Money made", "Money made each time."), (describe.titleText.text, describe.describeText.text));

        Play("click UpgradeButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "call OpinionManager.SetLanguage ChineseS",
            "enter TowerElementInfo(Clone)#1");
        Assert.Equal(("攻击力", "每次命中造成的伤害。"), (describe.titleText.text, describe.describeText.text));
        Assert.All(Object.FindObjectsOfType<TowerElementInfo>(), row => Assert.True(row.elementImage.color.a > 0));
        Tower arrowTower = MapTowerManager.Instance.GetTower(new Vector2(0.5f, 1.5f));
        int money = LevelDataManager.Instance.Money;

        Play("click UpgradeButton(Clone)");
        Assert.Equal(2, arrowTower.Level);
        // This upgrade costs 50: the money read before the click is 50 more than after it.
        Assert.Equal(money - 50, LevelDataManager.Instance.Money);

        Play("click SellButton");
        // Selling pays back 80, so the money read before the upgrade ends at money - 50 + 80.
        Assert.Equal(money - 50 + 80, LevelDataManager.Instance.Money);
        Assert.Empty(MapTowerManager.Instance.MapTowers["ArrowTower"]);
    }
}
