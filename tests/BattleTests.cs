using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void FirstLevelArrowTowerKillsEnemiesTheDaysPassAndTheWinGivesTheReward()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Program.Start();
        GameDataManager.Instance.LevelDifficulty = Difficulty.Normal;   // a first start has none until the map's difficulty panel sets it
        Player.Run(new StringReader(string.Join("\n",
            "call GameManager.LoadLevel Levels/Level1-1 0 false", "wait 3",
            "click TowerSelectButton(Clone)", "wait 1", "click PrepareStartButton",
            "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "wait 40")), TextWriter.Null);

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
    }

    [Fact]
    public void ArrowTowerIsUpgradedThroughItsUpgradeButtonAndSold()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Program.Start();
        GameDataManager.Instance.LevelDifficulty = Difficulty.Normal;   // a first start has none until the map's difficulty panel sets it
        Player.Run(new StringReader(string.Join("\n",
            "call GameManager.LoadLevel Levels/Level1-1 0 false", "wait 3",
            "click TowerSelectButton(Clone)", "wait 1", "click PrepareStartButton",
            "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "wait 18", "click Pause",
            "mouse 4.5 0.5", "down 0", "up 0", "click UpgradeButton(Clone)",
            "mouse 0.5 1.5", "down 0", "up 0")), TextWriter.Null);
        Tower arrowTower = MapTowerManager.Instance.GetTower(new Vector2(0.5f, 1.5f));
        int money = LevelDataManager.Instance.Money;

        Player.Run(new StringReader("click UpgradeButton(Clone)"), TextWriter.Null);
        Assert.Equal(2, arrowTower.Level);
        Assert.Equal(money - 50, LevelDataManager.Instance.Money);

        Player.Run(new StringReader("click SellButton"), TextWriter.Null);
        Assert.Equal(money - 50 + 80, LevelDataManager.Instance.Money);
        Assert.Empty(MapTowerManager.Instance.MapTowers["ArrowTower"]);
    }
}
