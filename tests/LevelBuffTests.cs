using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelBuffTests
{
    // Starts the game, loads a challenge and builds an arrow tower on the first day.
    static void Battle(string level, int challenge, params string[] more)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Program.Start();
        Player.Run(new StringReader(string.Join("\n", new[] {
            $"call GameManager.LoadLevel Levels/Level{level} {challenge} false", "wait 3",
            "click TowerSelectButton(Clone)", "wait 1", "click PrepareStartButton",
            "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0" }) + "\n" + string.Join("\n", more)), TextWriter.Null);
    }

    static Tower Arrow => MapTowerManager.Instance.GetTower(new Vector2(0.5f, 1.5f));

    // Lets the day's clock run up to a moment (in seconds of the day), then 0.1 s past it.
    static void RunTo(float second)
    {
        LevelTimeManager.Instance.CurrentSecond = second - 0.1f;
        Engine.Run(0.2f);
    }

    [Fact]
    public void SnowComesInTheAfternoonSlowsTowersAndEnemiesAndStopsAtNightfall()
    {
        Battle("1-1", 1, "wait 2");
        Assert.Equal(0.5f, Arrow.AttackTime, 3);

        RunTo(18f);
        Assert.Equal(new[] { BuffType.Snowy }, LevelBuffEventManager.Instance.CurrentBuffList);
        Assert.Equal("Snow Lv1", UIManager.Instance.weatherPanelController.GetComponentInChildren<Describe>().titleTextKey);
        Assert.Equal(0.625f, Arrow.AttackTime, 3);
        Assert.True(Arrow.HasState("Tower_Weather_Snowy_Lv1"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<NormalCircal>(), e => Assert.Equal(0.8f, e.SpeedMulRate, 3));

        RunTo(42f);
        Assert.Empty(LevelBuffEventManager.Instance.CurrentBuffList);
        Assert.Null(UIManager.Instance.weatherPanelController.GetComponentInChildren<Describe>());
        Assert.Equal(0.5f, Arrow.AttackTime, 3);
        Assert.All(UnityEngine.Object.FindObjectsOfType<NormalCircal>(), e => Assert.Equal(1f, e.SpeedMulRate, 3));
    }
}
