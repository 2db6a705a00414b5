/*
 * Tests the level buffs in real battles: afternoon snow, moving map borders, cost and gain buffs,
 * the hidden speed buttons, the eclipse, and effects left over from a battle that was exited.
 * Battle starts a game and a challenge, and can build an arrow tower at 0.5, 1.5, which Arrow
 * reads back. RunTo moves the day's clock so a timed buff starts or ends within a short run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class LevelBuffTests
{
    // Starts the game, loads a challenge and builds an arrow tower on the first day.
    static void Battle(string level, int challenge, params string[] more) => Battle(level, challenge, true, more);

    /// <summary>
    /// With build false the build clicks are skipped, and only the extra script runs.
    /// </summary>
    static void Battle(string level, int challenge, bool build, params string[] more)
    {
        StartGame();
        Fight(level, challenge, (build ? new[] { "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0" } : new string[0]).Concat(more).ToArray());
    }

    static Tower Arrow => MapTowerManager.Instance.GetTower(new Vector2(0.5f, 1.5f));

    // Lets the day's clock run up to a moment (in seconds of the day), then 0.1 s past it.
    static void RunTo(float second)
    {
        // The clock is set 0.1 s early and 0.2 s are run, so the moment is crossed inside the run
        // and not skipped over.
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
        // Snow Lv1 takes attack time from 0.5 to 0.625 and slows NormalCircal enemies to 0.8.
        Assert.Equal(0.625f, Arrow.AttackTime, 3);
        Assert.True(Arrow.HasState("Tower_Weather_Snowy_Lv1"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<NormalCircal>(), e => Assert.Equal(0.8f, e.SpeedMulRate, 3));

        RunTo(42f);
        Assert.Empty(LevelBuffEventManager.Instance.CurrentBuffList);
        Assert.Null(UIManager.Instance.weatherPanelController.GetComponentInChildren<Describe>());
        Assert.Equal(0.5f, Arrow.AttackTime, 3);
        Assert.All(UnityEngine.Object.FindObjectsOfType<NormalCircal>(), e => Assert.Equal(1f, e.SpeedMulRate, 3));
    }

    [Fact]
    public void BordersStackAndEachRemovalMovesBackByItsOwnCellsAWeatherLevelReplacesTheLastOne()
    {
        Battle("1-1", 0);
        LevelBuffEventManager buffs = LevelBuffEventManager.Instance;
        MapDataManager map = MapDataManager.Instance;
        int[] start = { map.LeftBound, map.UpBound, map.RightBound, map.DownBound };

        buffs.AddNewBuff(BuffType.MoveLeftBounder, 2);
        // Left-border buffs stack, 2 plus 1 cells. Removing one moves the border back by 1, so the
        // later one-cell entry was removed and +2 remains.
        buffs.AddNewBuff(BuffType.MoveLeftBounder, 1);
        buffs.AddNewBuff(BuffType.MoveUpBounder, 1);
        buffs.AddNewBuff(BuffType.MoveRightBounder, 1);
        buffs.AddNewBuff(BuffType.MoveDownBounder, 1);
        Assert.Equal(new[] { start[0] + 3, start[1] - 1, start[2] - 1, start[3] + 1 }, new[] { map.LeftBound, map.UpBound, map.RightBound, map.DownBound });
        buffs.RemoveBuff(BuffType.MoveLeftBounder);
        Assert.Equal(start[0] + 2, map.LeftBound);

        buffs.AddNewBuff(BuffType.Snowy, 0);
        // A second Snowy replaces the first instead of adding to it. Level 1 gives the Lv2 state
        // and an attack time of 0.75.
        buffs.AddNewBuff(BuffType.Snowy, 1);
        Assert.Single(buffs.CurrentBuffList, BuffType.Snowy);
        Assert.Equal(0.75f, Arrow.AttackTime, 3);
        Assert.False(Arrow.HasState("Tower_Weather_Snowy_Lv1"));
        Assert.True(Arrow.HasState("Tower_Weather_Snowy_Lv2"));

        buffs.ClearAllBuff();
        // ClearAllBuff puts back all four borders, the attack time and the tower state.
        Assert.Equal(start, new[] { map.LeftBound, map.UpBound, map.RightBound, map.DownBound });
        Assert.Equal(0.5f, Arrow.AttackTime, 3);
        Assert.False(Arrow.HasState("Tower_Weather_Snowy_Lv2"));
    }

    [Fact]
    public void CostRatesAreSetAgainNotMultipliedGainsAddSpeedButtonsComeBackAnEclipseMakesOneHitFatalUntilItGoes()
    {
        Battle("1-1", 0, false);
        LevelBuffEventManager buffs = LevelBuffEventManager.Instance;
        buffs.AddNewBuff(BuffType.MoneyCostRate, 2);
        buffs.AddNewBuff(BuffType.MoneyCostRate, 2);
        buffs.AddNewBuff(BuffType.TowerCDRate, 3);
        buffs.AddNewBuff(BuffType.GainMoney, 150);
        // A MoneyCostRate of 2, given twice, and a gain of 150 on 300 make 450. The arrow then
        // costs 200.
        Assert.Equal(300 + 150, LevelDataManager.Instance.Money);

        Play("click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "wait 6");
        Assert.Equal(200, Arrow.TotalMoneyCost);
        // The build button is still not interactable after the 6 s wait, with TowerCDRate at 3.
        Assert.False(UnityEngine.Object.FindObjectOfType<BuildButton>().button.interactable);

        buffs.AddNewBuff(BuffType.HideTimeScaleButton, 0);
        Play("click Speed3");
        // While the buff hides the speed buttons, clicking Speed3 leaves the time scale at 1.
        // After the buffs are cleared, it sets 3.
        Assert.Equal(1f, Time.timeScale);
        buffs.ClearAllBuff();
        Play("click Speed3");
        Assert.Equal(3f, Time.timeScale);

        SunTower sun = UnityEngine.Object.FindObjectOfType<SunTower>();
        buffs.AddNewBuff(BuffType.Eclipse, 0);
        // An eclipse that was removed has no effect: a 10 hit only takes 10. With the eclipse
        // back, a 1 hit takes the sun to 0.
        buffs.RemoveBuff(BuffType.Eclipse);
        sun.GainHp(-10, TowerDamageType.EnemyBullet);
        Assert.Equal(sun.MaxHealth - 10, sun.Health);
        buffs.AddNewBuff(BuffType.Eclipse, 0);
        sun.GainHp(-1, TowerDamageType.EnemyBullet);
        Assert.Equal(0, sun.Health);
    }

    [Fact]
    public void EffectsThatWentWithALeftBattleAreNotPooledForTheNextOne()
    {
        Battle("1-1", 0, "wait 5", "click Menu", "click LevelExitButton", "click YesButton", "wait 2",
            "call GameManager.LoadLevel Levels/Level1-1 0 false", "wait 3");
        // After exiting and loading the level again, a pooled tower-attack effect still comes back
        // as a live object.
        Assert.NotNull(VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.towerAttack, Vector3.zero, Vector2.right));
    }
}
