/*
 * Plays level 1-4 through TestGame and checks the towers in Towers, from MultipleArrowTower to
 * ZapTrap: that they appear in the game's lists and the mod API, which tiles they may be built on,
 * and how they act over set run times. StartLevel can pick towers in the prepare panel before
 * pressing start, then switches off the level's spawning, time and sun components. Build, Spawn
 * and Upgrade wrap MapTowerManager, PoolManager and the branch-filtered upgrade list, and each
 * test begins with StartLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class TowersMultipleArrowToZapTrapTests
{
    static readonly string[] Towers = { "MultipleArrowTower", "PauseFairyTower", "PowerBomb", "Rampart", "RefractiveCrystal",
        "ResourceConvertor", "ResourceRandomTower", "ReviveCrystal", "ReviveCrystalEX", "SacredBomb", "SalaryTower", "SecretTower",
        "SignTower", "SleepingArrowTower", "SpotlightCrystal", "StarTower", "StrengthArrowTower", "SuperSecretTower", "TempDeepGoldMine",
        "TemperatureSensor", "TemporaryArrowTower", "TemporaryFireCyrstal", "TemporaryHealCrystal", "ThermalTower", "WallEX", "WarmTower",
        "WatermelonTower", "WindAccelerator", "WitchTower", "WizardTower", "WorkingArrowTower", "ZapTrap" };

    // Level 1-4 (the shared map with every tile) from the program, its waves and the sun tower's income held back,
    // so that only the test's enemies come and only the test's towers pay.
    static void StartLevel(string dataDir = null, params string[] picks)
    {
        StartGame(dataDir: dataDir);
        // With no picks, the commands are load, wait 3, wait 2 and start. With picks, five
        // ClickHoldButton 0 calls come first, then one ClickSelectTowerButton per pick, in the
        // order given.
        Play(new[] { "call GameManager.LoadLevel Levels/Level1-4 0 false", "wait 3" }
            .Concat(picks.Length > 0 ? Enumerable.Repeat("call PreparePanelController.ClickHoldButton 0", 5) : new string[0])
            .Concat(picks.Select(t => "call PreparePanelController.ClickSelectTowerButton " + t + " true"))
            .Append("wait 2").Append("click PrepareStartButton").ToArray());
        // Only the components are disabled, so a test can still set LevelTimeManager.TimeState by
        // hand, as the sensor test does.
        LevelSpawnManager.Instance.enabled = false;
        LevelTimeManager.Instance.enabled = false;
        Object.FindObjectOfType<SunTower>().enabled = false;
    }

    static Tower Build(string name, float x, float y) =>
        MapTowerManager.Instance.BuildTower(Resources.Load<GameObject>("Towers/" + name), new Vector2(x, y), false).GetComponent<Tower>();

    /// <summary>
    /// Strength defaults to 1, and the enemy gets an empty target list, so it has no path to
    /// follow.
    /// </summary>
    static Enemy Spawn(string name, float x, float y, float strength = 1)
    {
        Enemy enemy = PoolManager.Instance.GetObject(Resources.Load<GameObject>("Enemies/" + name)).GetComponent<Enemy>();
        enemy.Init(new Vector3(x, y, 0), strength, new List<TargetPosition>(), 0);
        return enemy;
    }

    static void Upgrade(Tower tower, params int[] choices)
    {
        foreach (int choice in choices)
        {
            // Each choice indexes the upgrades for the tower's current level and branch, and the
            // list is re-filtered after each purchase.
            tower.TowerUpgrade(tower.UpgradeList_SO.upgradeList.Where(u => u.needTowerLevel == tower.Level && u.needRepackType == tower.ReapckType).ElementAt(choice));
        }
    }

    [Fact]
    public void AllTowerModGivesEveryTowerFromMultipleArrowToZapTrapEachBuildsOnlyOnItsTilesTheDLCListsStayLockedAndTheHiddenOnesHide()
    {
        // StartGame returns the data directory. StartLevel passes that same directory back when it
        // starts again, so the mod switched on here is in force for the level.
        string dataDir = StartGame(null);
        ModManager.Instance.SetModActive("Zenmetix_AllTower", true);
        // Rampart is picked first and SecretTower second.
        StartLevel(dataDir, "Rampart", "SecretTower");

        Assert.All(Towers, name => Assert.Contains(GameDataManager.Instance.playerTowers, t => t.GetComponent<Tower>().TowerData.towerName == name));
        // This compares the component's type name, not towerName, with each listed name.
        Assert.All(Towers, name => Assert.Equal(name, ModTowerAPI.Instance.GetTowerPrefab(name).GetComponent<Tower>().GetType().Name));
        List<GameObject> owned = ConstManager.Instance.gameConstConfig.GetAllTowers();
        Assert.Contains(owned, t => t.name == "StarTower");
        // The parameterless GetAllTowers includes StarTower but none of SalaryTower, ZapTrap or
        // SuperSecretTower.
        Assert.DoesNotContain(owned, t => t.name == "SalaryTower" || t.name == "ZapTrap" || t.name == "SuperSecretTower");

        // A local helper that returns the tile types of a named tower prefab.
        List<TileType> Tiles(string name) => Resources.Load<GameObject>("Towers/" + name).GetComponent<Tower>().TowerData.tilemapType;
        Vector2 ground = new Vector2(3.5f, -3.5f), gold = new Vector2(-1.5f, -2.5f), crystal = new Vector2(1.5f, -2.5f);
        Assert.True(MapTowerManager.Instance.CanBuild(gold, Tiles("TempDeepGoldMine")));
        Assert.False(MapTowerManager.Instance.CanBuild(ground, Tiles("TempDeepGoldMine")));
        Assert.True(MapTowerManager.Instance.CanBuild(crystal, Tiles("WatermelonTower")));
        Assert.False(MapTowerManager.Instance.CanBuild(ground, Tiles("WatermelonTower")));
        Assert.True(MapTowerManager.Instance.CanBuild(gold, Tiles("ResourceConvertor")));
        Assert.False(MapTowerManager.Instance.CanBuild(crystal, Tiles("ResourceConvertor")));

        // The secret tower picked hides behind the button of the tower picked before it.
        Assert.Equal(new[] { "Rampart", "Rampart" }, UIManager.Instance.buildPanelController.BuildButtonList.Select(b => b.Tower.TowerData.towerName));
        // Built, it burns out into a tower of a button that fits its tile, or its default arrow tower.
        Build("SecretTower", -1.5f, -2.5f);
        // After 2.1 s the secret tower on the gold cell must have become an ArrowTower.
        Engine.Run(2.1f);
        Assert.Equal("ArrowTower", MapTowerManager.Instance.GetTower(new Vector2(-1.5f, -2.5f)).TowerData.towerName);

        // The sign, sold, names a tower of the game by its inner name.
        MapTowerManager.Instance.SellTower(Build("SignTower", 3.5f, 0.5f));
        Engine.Step();
        // Exactly one popup's leftText contains " = ". It must equal some tower's GetNameText,
        // then " = ", then its towerName.
        string sign = Object.FindObjectsOfType<DamageNumbersPro.DamageNumber>().Select(n => n.leftText).Single(t => t.Contains(" = "));
        Assert.Contains(ConstManager.Instance.gameConstConfig.GetAllTowers(true), t => sign == t.GetComponent<Tower>().GetNameText() + " = " + t.GetComponent<Tower>().TowerData.towerName);
    }

    [Fact]
    public void ZapTrapZapsTheHealthiestEnemyFirstPassesTheRestOnAndPaysFiftyAZapUntilItIsSpent()
    {
        StartLevel();
        // The enemies have strengths 2, 10 and 5. After 2.5 s they are expected at 20, 40 and 50,
        // with the trap at 150.
        Enemy weak = Spawn("NormalCircal", 4.5f, 0.5f, 2), strong = Spawn("NormalCircal", 4.5f, 2.5f, 10), middle = Spawn("NormalCircal", 5.5f, 0.5f, 5);
        Tower zap = Build("ZapTrap", 2.5f, 0.5f);
        Engine.Run(2.5f);
        Assert.Equal(new[] { 20, 40, 50 }, new[] { weak.Health, strong.Health, middle.Health });
        Assert.Equal(150, zap.Health);

        // The next zap takes the middle one (50): all 50 of its health, the 10 left go to the next enemy in reach.
        Engine.Run(2f);
        Assert.Equal(0, middle.Health);
        Assert.Equal(50, weak.Health + strong.Health);
        Assert.Equal(100, zap.Health);

        // Two zaps more spend it: it is removed from its cell and zaps no more.
        Enemy big = Spawn("NormalCircal", 3.5f, 1.5f, 30);
        // Big, at strength 30, is spawned within reach to take the two remaining zaps.
        Engine.Run(4f);
        // Assert.False on a destroyed Unity object passes, because UnityEngine.Object converts to
        // false once destroyed.
        Assert.False(zap);
        Assert.Null(MapTowerManager.Instance.GetTower(new Vector2(2.5f, 0.5f)));
        // Big's health is read only after the trap is gone, so the 4 s that follow must leave it
        // unchanged.
        int health = big.Health;
        Engine.Run(4f);
        Assert.Equal(health, big.Health);
    }

    [Fact]
    public void ReviveCrystalRevivesAFallenTowerOnlyThroughARefractiveCrystalAndPaysTenButTheEXPaysNothing()
    {
        StartLevel();
        Tower fallen = Build("ArrowTower", -6.5f, 0.5f), crystal = Build("ReviveCrystal", -2.5f, 0.5f);
        // 1000 body damage fells the arrow tower. With no RefractiveCrystal yet, it must still be
        // dead 3 s later.
        fallen.GainHp(-1000, TowerDamageType.EnemyBody);
        Engine.Run(3f);
        Assert.True(fallen.IsDeath());

        Build("RefractiveCrystal", -4.5f, 0.5f);
        Engine.Run(3f);
        // With the RefractiveCrystal placed between them, the fallen tower comes back at full
        // health and on the Tower layer, and the ReviveCrystal is at 190.
        Assert.Equal(fallen.MaxHealth, fallen.Health);
        Assert.Equal(190, crystal.Health);
        Assert.Equal(LayerMask.NameToLayer("Tower"), fallen.gameObject.layer);

        Tower other = Build("Wall", 3.5f, -3.5f), ex = Build("ReviveCrystalEX", 3.5f, -1.5f);
        other.TowerData.canBeHeal = false; // one that cannot be healed is still revived
        other.GainHp(-1000, TowerDamageType.EnemyBody);
        Engine.Run(2.5f);
        Assert.Equal(other.MaxHealth, other.Health);
        // The EX revives the wall and stays at its own MaxHealth.
        Assert.Equal(ex.MaxHealth, ex.Health);
    }

    [Fact]
    public void GiftBombsHealTheirNeighboursAndTheirStatesEndOnTimeButTheWarmthStays()
    {
        StartLevel();
        Tower wall = Build("Wall", 3.5f, 0.5f);
        wall.GainHp(-300, TowerDamageType.EnemyBody);
        Build("SacredBomb", 4.5f, 0.5f);
        Engine.Run(2.1f);
        // After 300 damage the wall is healed to 150 within 2.1 s. It gains the state and an
        // InvincibleTime between 4.8 and 5, and no SacredBomb is left on the map.
        Assert.Equal(150, wall.Health);
        Assert.True(wall.HasState("Tower_SacredBomb"));
        Assert.InRange(wall.InvincibleTime, 4.8f, 5f);
        Assert.Equal(0, MapTowerManager.Instance.GetTowerCount("SacredBomb"));
        Engine.Run(10f);
        Assert.False(wall.HasState("Tower_SacredBomb"));

        Build("SalaryTower", 4.5f, 0.5f);
        // Each gift tower is built on (4.5, 0.5) after the previous one has gone. 2.1 + 39.5 s,
        // then 1 s more, brackets the end of the salary state, and the wall reaches 180 in that
        // time.
        Engine.Run(2.1f + 39.5f);
        Assert.Equal(180, wall.Health);
        Assert.True(wall.HasState("Tower_SalaryTower"));
        Engine.Run(1f);
        Assert.False(wall.HasState("Tower_SalaryTower"));

        Build("WarmTower", 4.5f, 0.5f);
        Engine.Run(2.1f);
        // The WarmTower's gift raises the wall's MaxHealth to 450, and its state is still there 45
        // s later.
        Assert.Equal(450, wall.MaxHealth);
        Engine.Run(45f);
        Assert.True(wall.HasState("Tower_WarmTower"));
    }

    [Fact]
    public void ThermalTowerWarmsItsNeighboursByItsLevelAndTheWarmthEndsWhenItIsSold()
    {
        StartLevel();
        Tower fire = Build("TemporaryFireCyrstal", 3.5f, 0.5f), thermal = Build("ThermalTower", 4.5f, 0.5f);
        Engine.Run(1.1f);
        Assert.True(fire.HasState("Tower_ThermalTower_Lv1") && fire.HasState("Tower_Weather_Heatwave_Lv1"));
        // At Lv1 the fire crystal's attack is 4 and its BurnTime 3.45, compared to three decimals.
        Assert.Equal(4, fire.AttackPower);
        Assert.Equal(3.45f, fire.GetSpecialElementValue(SpecialElementType.BurnTime), 3);

        Upgrade(thermal, 0);
        Engine.Run(3f);
        Assert.True(fire.HasState("Tower_ThermalTower_Lv2") && fire.HasState("Tower_Weather_Heatwave_Lv2"));
        MapTowerManager.Instance.SellTower(thermal);
        Engine.Run(4.1f);
        // 4.1 s after the sale, none of the thermal states remain and the attack is back at 3.
        Assert.False(fire.HasState("Tower_ThermalTower_Lv1") || fire.HasState("Tower_ThermalTower_Lv2") || fire.HasState("Tower_Weather_Heatwave_Lv2"));
        Assert.Equal(3, fire.AttackPower);
    }

    [Fact]
    public void WorkingArrowTowerFallsAsleepAfterItsShotsAndCoffeeOrASalaryWakesItWithItsHealth()
    {
        StartLevel();
        Enemy target = Spawn("NormalCircal", 3.5f, 2.5f, 1000);
        Tower working = Build("WorkingArrowTower", 3.5f, 0.5f);
        // After 40 body damage the test expects AttackPower 3.6.
        working.GainHp(-40, TowerDamageType.EnemyBody);
        Assert.Equal(3.6f, working.AttackPower, 3);
        // After 15 s a SleepingArrowTower has replaced it in its cell, keeping the 60 health.
        Engine.Run(15f);
        Tower sleeping = MapTowerManager.Instance.GetTower(new Vector2(3.5f, 0.5f));
        Assert.IsType<SleepingArrowTower>(sleeping);
        Assert.Equal(60, sleeping.Health);
        Assert.True(target.Health < target.MaxHealth);

        // Upgrade 0 on the sleeping tower brings back a WorkingArrowTower with the coffee state
        // and the same 60 health.
        Upgrade(sleeping, 0);
        Engine.Step();
        Tower woken = MapTowerManager.Instance.GetTower(new Vector2(3.5f, 0.5f));
        Assert.IsType<WorkingArrowTower>(woken);
        Assert.Equal(60, woken.Health);
        Assert.True(woken.HasState("Tower_CoffeeTower"));

        Tower other = Build("SleepingArrowTower", -3.5f, 0.5f);
        Build("SalaryTower", -4.5f, 0.5f);
        Engine.Run(2.1f);
        Tower paid = MapTowerManager.Instance.GetTower(new Vector2(-3.5f, 0.5f));
        Assert.IsType<WorkingArrowTower>(paid);
        Assert.True(paid.HasState("Tower_SalaryTower"));
        // The sleeping tower that was replaced reads as false, because it has been destroyed.
        Assert.False(other);
    }

    [Fact]
    public void ProducersPayMoneyAndRockOnTheirTilesAndTheSensorPaysDoubleInTheEvening()
    {
        StartLevel();
        int money = LevelDataManager.Instance.Money, rock = LevelDataManager.Instance.Rock;
        Build("ResourceConvertor", 3.5f, -3.5f);
        Tower onGold = Build("ResourceConvertor", -1.5f, -2.5f);
        // One convertor stands on ground and one on gold. After 10 s money is up by 20 and rock is
        // unchanged.
        Engine.Run(10f);
        Assert.Equal(money + 20, LevelDataManager.Instance.Money);

        // On gold it makes no money, and rock only while it stands.
        Assert.Equal(rock, LevelDataManager.Instance.Rock);
        // 51 s more adds one rock. Once onGold is felled, 61 s add none.
        Engine.Run(51f);
        Assert.Equal(rock + 1, LevelDataManager.Instance.Rock);
        onGold.GainHp(-1000, TowerDamageType.EnemyBody);
        Engine.Run(61f);
        Assert.Equal(rock + 1, LevelDataManager.Instance.Rock);

        Tower mine = Build("TempDeepGoldMine", -0.5f, -2.5f);
        money = LevelDataManager.Instance.Money;
        // Every ResourceConvertor is destroyed so that only the mine's income counts. 25 s later
        // money is up by 90 and the mine is dead.
        Object.FindObjectsOfType<ResourceConvertor>().ToList().ForEach(Object.Destroy);
        Engine.Run(25f);
        Assert.Equal(money + 90, LevelDataManager.Instance.Money);
        Assert.True(mine.IsDeath());

        // The time manager is disabled again before Evening is set by hand. The sensor must then
        // pay 100 in 10.1 s, and rock must be at its start value + 2.
        LevelTimeManager.Instance.enabled = false;
        LevelTimeManager.Instance.TimeState = TimeState.Evening;
        money = LevelDataManager.Instance.Money;
        Build("TemperatureSensor", 3.5f, 2.5f);
        Engine.Run(10.1f);
        Assert.Equal(money + 100, LevelDataManager.Instance.Money);
        Assert.Equal(rock + 2, LevelDataManager.Instance.Rock);
    }

    [Fact]
    public void TowersThatTakeLessTakeLessAndTheHealCrystalHealsTheMostWounded()
    {
        StartLevel();
        Tower rampart = Build("Rampart", 3.5f, 0.5f), arrow = Build("ArrowTower", 4.5f, 1.5f);
        rampart.GainHp(-100, TowerDamageType.EnemyBullet);
        // After 100 bullet damage the Rampart is at 595. The 395 body damage then brings it to
        // 200, which the heal crystal raises to 220 while the arrow tower stays at 50.
        Assert.Equal(595, rampart.Health);
        rampart.GainHp(-395, TowerDamageType.EnemyBody);
        arrow.GainHp(-50, TowerDamageType.EnemyBody);
        Build("TemporaryHealCrystal", 4.5f, 0.5f);
        Engine.Run(1.5f);
        Assert.Equal(220, rampart.Health);
        Assert.Equal(50, arrow.Health);

        Tower wall = Build("WallEX", -3.5f, 0.5f);
        wall.GainHp(-200, TowerDamageType.EnemyBody);
        // After 200 body damage the WallEX is at 600.
        Assert.Equal(600, wall.Health);
        Upgrade(wall, 0, 0, 1);
        wall.GainHp(-400, TowerDamageType.EnemyBody);
        // With branch 1, the expected value is MaxHealth * 600 / 800 - 50, calculated in integers
        // with the multiplication done before the division.
        Assert.Equal(wall.MaxHealth * 600 / 800 - 50, wall.Health);
        int health = wall.Health;
        Engine.Run(1.1f);
        // 20 is healed within 1.1 s. After the degrade, 400 body damage costs the full 400.
        Assert.Equal(health + 20, wall.Health);
        wall.TowerDegrade(wall.HistoryUpgradeList.Last());
        wall.GainHp(-400, TowerDamageType.EnemyBody);
        Assert.Equal(health + 20 - 400, wall.Health);

        // The pause fairy leaves after two minutes showing the damage it took.
        Tower fairy = Build("PauseFairyTower", 0.5f, 0.5f);
        // The fairy takes 100 damage, so the popup it leaves after two minutes reads -100.
        fairy.GainHp(-100, TowerDamageType.EnemyBody);
        Engine.Run(120.1f);
        Assert.Contains(Object.FindObjectsOfType<DamageNumbersPro.DamageNumber>(), n => n.leftText == "-100");
    }

    [Fact]
    public void SpotlightArrayAddsTwentyAPeerUpToThreeOnItsSecondBranchOnly()
    {
        StartLevel();
        Tower spotlight = Build("SpotlightCrystal", 0.5f, 0.5f);
        foreach (var (x, y) in new[] { (-0.5f, 0.5f), (1.5f, 0.5f), (0.5f, 1.5f), (0.5f, -0.5f) }) Build("SpotlightCrystal", x, y);
        Upgrade(spotlight, 0, 0, 0);
        // Branch 0 gives 8 attack with the four peers in place. Branch 1 gives 68 = 8 + 3 × 20,
        // which counts only three of the four peers, and degrading returns to 8.
        Assert.Equal(8, spotlight.AttackPower);
        spotlight.TowerDegrade(spotlight.HistoryUpgradeList.Last());
        Upgrade(spotlight, 1);
        Assert.Equal(68, spotlight.AttackPower);
        spotlight.TowerDegrade(spotlight.HistoryUpgradeList.Last());
        Assert.Equal(8, spotlight.AttackPower);
    }

    [Fact]
    public void PowerBombHitsEnemiesByTheirSizeAndWatermelonsGrowOnGoldAndCrystalUntilTheyTurn()
    {
        StartLevel();
        Enemy normal = Spawn("NormalCircal", 2.5f, 2.5f, 10), large = Spawn("LargeCircal", 3.5f, 4.5f, 30), small = Spawn("SmallQuadrangle", 2.5f, 3.5f, 10);
        int largeHealth = large.Health, smallHealth = small.Health;
        Build("PowerBomb", 3.5f, 2.5f);
        Tower gold = Build("WatermelonTower", -1.5f, -2.5f), crystal = Build("WatermelonTower", 1.5f, -2.5f);
        Engine.Run(6.1f);
        // After 6.1 s the normal enemy at strength 10 is at 60, the large one has lost 500, and
        // the small one is unhurt.
        Assert.Equal(60, normal.Health);
        Assert.Equal(largeHealth - 500, large.Health);
        Assert.Equal(smallHealth, small.Health);
        // The watermelon on gold has TotalMoneyCost 400 above its build cost and no rock, while
        // the one on crystal has TotalRockCost 2.
        Assert.Equal(gold.TowerData.buildCost + 400, gold.TotalMoneyCost);
        Assert.Equal(0, gold.TotalRockCost);
        Assert.Equal(2, crystal.TotalRockCost);
        // With TotalMoneyCost set to 19900 by hand, the gold watermelon must become a
        // GoldenWatermelonTower within 3 s.
        gold.TotalMoneyCost = 19900;
        Engine.Run(3f);
        Assert.IsType<GoldenWatermelonTower>(MapTowerManager.Instance.GetTower(new Vector2(-1.5f, -2.5f)));
    }
}
