/*
 * Starts the program through Program.Start on level 1-4 and checks the towers listed in Towers,
 * from EarthquakeTower to MoonTower, by building them, spawning pooled enemies and running the
 * game for set times. Battle points GAME_DATA_DIR at a new temporary directory and, when
 * allTowerMod is set, saves a ModSaveData with the mod active before the program starts. Build,
 * Spawn, Upgrade and Degrade wrap MapTowerManager, PoolManager and the tower's upgrade list. Shown
 * and NextAttack step the engine while they sample damage-number popups or enemy health.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

// The towers EarthquakeTower to MoonTower, on the shared map of level 1-4 in its morning (no wave yet).
public class TowersEarthquakeToMoonTests
{
    static readonly string[] Towers =
    {
        "EarthquakeTower", "ElectricWall", "FairyTower", "FireBomb", "FireCyrstal", "FirecrackerTower", "FreezeCrystal", "Generator",
        "GhostTower", "GiantBomb", "GoldApple", "GoldMine", "GoldenWatermelonTower", "HappyFairyTower", "HealCrystal", "HealCrystalEX",
        "HealthRandomTower", "HeroTower", "HeroTowerEX", "IceBomb", "IceGoldMine", "LemonTower", "LemonTowerEX", "LightningRod",
        "LockedTower", "MatchTower", "MegaCastTower", "MegaTesla", "MegaTeslaEX", "MiniBomb", "MiniSunTower", "MoonTower",
    };

    // A cell of each tile type of the shared map.
    static readonly Dictionary<TileType, Vector2> Tiles = new()
    {
        { TileType.Ground, new Vector2(0.5f, 0.5f) }, { TileType.Hill, new Vector2(-4.5f, 4.5f) },
        { TileType.Sea, new Vector2(-4.5f, -4.5f) }, { TileType.BrokenGround, new Vector2(3.5f, 4.5f) },
        { TileType.Gold, new Vector2(-1.5f, -2.5f) }, { TileType.Crystal, new Vector2(1.5f, -2.5f) },
    };

    static void Battle(bool allTowerMod = false)
    {
        // Each call gets its own new temporary directory, set before anything is saved and before
        // the program starts.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        if (allTowerMod)
        {
            // Engine.Reset runs before the SaveLoadManager object is created. The mod list is then
            // saved under the name Mods.
            Engine.Reset();
            new GameObject("Saves").AddComponent<SaveLoadManager>().Save(new ModSaveData { activeModList = { "Zenmetix_AllTower" } }, "Mods");
        }
        Program.Start();
        // Difficulty is set after the start and before the Play commands load the level.
        GameDataManager.Instance.LevelDifficulty = Difficulty.Normal;
        Play("call GameManager.LoadLevel Levels/Level1-4 0 false", "wait 3", "click PrepareStartButton");
    }

    /// <summary>
    /// GetComponent&lt;T&gt; returns null when the built tower is not a T, so callers choose T to
    /// match the prefab (MegaTesla, Generator and so on).
    /// </summary>
    static T Build<T>(string name, float x, float y) where T : Tower =>
        MapTowerManager.Instance.BuildTower(Resources.Load<GameObject>("Towers/" + name), new Vector2(x, y), false).GetComponent<T>();

    static Tower Build(string name, float x, float y) => Build<Tower>(name, x, y);

    /// <summary>
    /// Strength defaults to 1. The tests' sums use NormalSquare at 15 health per strength, so 3
    /// gives 45 and 10 gives 150.
    /// </summary>
    static Enemy Spawn(float x, float y, float strength = 1, string name = "NormalSquare")
    {
        Enemy enemy = PoolManager.Instance.GetObject(Resources.Load<GameObject>("Enemies/" + name)).GetComponent<Enemy>();
        enemy.Init(new Vector3(x, y, 0), strength, new List<TargetPosition>(), 0);
        return enemy;
    }

    // Buys the upgrades as the upgrade panel offers them: the pick-th of those for the tower's level and repack.
    static void Upgrade(Tower tower, params int[] picks)
    {
        foreach (int pick in picks)
        {
            // Also filtering on needRepackType == ReapckType limits each pick to the upgrades of
            // the branch the tower is on. The list is filtered again after every purchase.
            tower.TowerUpgrade(tower.UpgradeList_SO.upgradeList
                .Where(u => u.needTowerLevel == tower.Level && u.needRepackType == tower.ReapckType).ElementAt(pick));
        }
    }

    /// <summary>
    /// Undoes only the last entry of HistoryUpgradeList; Last throws when that list is empty.
    /// </summary>
    static void Degrade(Tower tower) => tower.TowerDegrade(tower.HistoryUpgradeList.Last());

    // The numbers (money, rock) a tower shows over some seconds: each lasts 2 s, so looking every second sees them all.
    static List<float> Shown(Tower tower, float seconds)
    {
        // A HashSet keeps a popup that is seen in two samples from being counted twice.
        var seen = new HashSet<DamageNumbersPro.DamageNumber>();
        // Each step runs at most 1 s, and the last step runs only the remainder. For example, 15.5
        // s becomes fifteen steps of 1 s and one of 0.5 s.
        for (float t = 0; t < seconds; t += 1)
        {
            Engine.Run(Mathf.Min(1, seconds - t));
            // Only popups at the tower's exact x and y with a positive number count; the Vector2
            // casts ignore z.
            seen.UnionWith(Object.FindObjectsOfType<DamageNumbersPro.DamageNumber>()
                .Where(n => (Vector2)n.transform.position == (Vector2)tower.transform.position && n.number > 0));
        }
        return seen.Select(n => n.number).ToList();
    }

    // The damage of the next attack on a target: from its first blow until its blows are over, before the next attack.
    static int NextAttack(Enemy target)
    {
        // The loop steps one frame at a time until the first blow lands. The following 1.3 s lets
        // the rest of that attack land before the health difference is taken.
        int health = target.Health;
        while (target.Health == health) Engine.Step();
        Engine.Run(1.3f);
        return health - target.Health;
    }

    [Fact]
    public void AllTowerModGivesEveryTowerThatTheModAPIAndTheSaveFindAndEachBuildsOnlyOnItsTilesAndUpgradesInTwoBranches()
    {
        // Battle(true) starts with the all-tower mod active.
        Battle(true);
        List<string> owned = GameDataManager.Instance.playerTowers.ConvertAll(t => t.GetComponent<Tower>().TowerData.towerName);
        // Except leaves the listed names that playerTowers lacks, and that result must be empty.
        Assert.Empty(Towers.Except(owned));
        Assert.Equal(Towers.Length, new GameSaveData().GetTowerObject(Towers.ToList()).Count);

        foreach (string name in Towers)
        {
            GameObject prefab = ModTowerAPI.Instance.GetTowerPrefab(name);
            Assert.Same(Resources.Load<GameObject>("Towers/" + name), prefab);
            TowerData_SO data = prefab.GetComponent<Tower>().TowerData;
            foreach (var tile in Tiles)
            {
                // For every tile type, the sample cell must accept the tower exactly when that
                // type appears in the tower's tilemapType.
                Assert.True(data.tilemapType.Contains(tile.Key) == MapTowerManager.Instance.CanBuild(tile.Value, data.tilemapType), name + " on " + tile.Key);
            }
            // The tower is built on the cell of its first listed tile type. Engine.Step lets the
            // build finish before GetTower reads that cell.
            Tower tower = Build(name, Tiles[data.tilemapType[0]].x, Tiles[data.tilemapType[0]].y);
            Engine.Step();
            Assert.Same(tower, MapTowerManager.Instance.GetTower(Tiles[data.tilemapType[0]]));
            List<UpgradeData> branches = tower.UpgradeList_SO.upgradeList.FindAll(u => u.needTowerLevel == 3);
            // A tower that has level-3 upgrades must have exactly two, which sort to Repack1 and
            // Repack2.
            Assert.True(branches.Count == 0 || branches.Select(u => u.repackType).OrderBy(r => r)
                .SequenceEqual(new[] { TowerRepackType.Repack1, TowerRepackType.Repack2 }), name);
            MapTowerManager.Instance.SellTower(tower);
            Engine.Step();
        }
    }

    [Fact]
    public void BombsBurnDownThenHitOnlyTheEnemiesInTheirRadiusWithStatesThatEndAndFreeTheirCell()
    {
        Battle();
        Tower fireBomb = Build("FireBomb", -6.5f, 0.5f);
        Build("IceBomb", 0.5f, 0.5f);
        Build("MiniBomb", 5.5f, -2.5f);
        // At strength 3, each enemy starts at 45.
        Enemy burnt = Spawn(-4.7f, 0.5f, 3), frozen = Spawn(2.3f, 0.5f, 3), blown = Spawn(5.5f, -1.3f, 3), away = Spawn(-2.5f, 3.5f, 3);

        Engine.Run(2.9f);
        // At 2.9 s the MiniBomb is expected at 60 - 2 * 20 = 20. By 3.1 s it is gone, and blown is
        // at 45 - 30 = 15.
        Assert.Equal(60 - 2 * 20, MapTowerManager.Instance.GetTower(new Vector2(5.5f, -2.5f)).Health);
        Engine.Run(0.2f);
        Assert.Null(MapTowerManager.Instance.GetTower(new Vector2(5.5f, -2.5f)));
        Assert.Equal(45 - 30, blown.Health);
        // At the same moment the FireBomb is still standing at 100 - 3 * 20 = 40.
        Assert.Equal(100 - 3 * 20, fireBomb.Health);

        Engine.Run(2f);
        // By 5.1 s the fire bomb's cell accepts a Ground build again, so the fire bomb has left
        // it.
        Assert.True(MapTowerManager.Instance.CanBuild(new Vector2(-6.5f, 0.5f), new List<TileType> { TileType.Ground }));
        Assert.True(burnt.HasState("Burn"));
        Assert.True(frozen.HasState("Freeze"));
        Assert.Equal(0.2f, frozen.SpeedMulRate, 3);
        Assert.False(away.HasState("Burn") || away.HasState("Freeze"));
        Assert.Equal(45, away.Health);

        // By 9.3 s both states have ended and frozen's speed rate is back at 1. The extra second
        // then checks that burnt loses no more health.
        Engine.Run(4.2f);
        Assert.False(burnt.HasState("Burn"));
        Assert.False(frozen.HasState("Freeze"));
        Assert.Equal(1f, frozen.SpeedMulRate, 3);
        int burntHealth = burnt.Health;
        Assert.True(burntHealth < 45);
        Engine.Run(1f);
        Assert.Equal(burntHealth, burnt.Health);
    }

    [Fact]
    public void TheMoonAndTheEarthquakeHitCloudsHiddenOnTheEnemyWallLayer()
    {
        Battle();
        Build("MoonTower", 0.5f, 0.5f);
        Build("EarthquakeTower", 3.5f, -3.5f);
        Enemy[] clouds = { Spawn(1.5f, 0.5f, 1, "NormalCloud"), Spawn(3.5f, -2.5f, 1, "NormalCloud") };
        // Both clouds are on the EnemyWall layer before the towers act, and each must still be
        // hurt within 2.5 s.
        Assert.All(clouds, c => Assert.Equal(LayerMask.NameToLayer("EnemyWall"), c.gameObject.layer));

        Engine.Run(2.5f);
        Assert.All(clouds, c => Assert.True(c.Health < c.MaxHealth));
    }

    [Fact]
    public void TheFireCrystalKeepsItsTargetButItsChainTakesTheEnemyNotBurningAndTheHeroStrikesOneMoreBlowEachAttackUpToItsCap()
    {
        Battle();
        Tower crystal = Build("FireCyrstal", -6.5f, 0.5f);
        Enemy strong = Spawn(-5.5f, 1.5f, 2), weak = Spawn(-5.5f, -0.5f, 2);
        // At strength 2 both enemies start at 30; the 10 damage leaves weak at 20.
        weak.GainHp(-10);
        Engine.Run(1.3f);
        Assert.True(strong.HasState("Burn"));
        Assert.False(weak.HasState("Burn"));
        Engine.Run(1f);
        Assert.False(weak.HasState("Burn"));
        // Only after these three upgrades must the chain reach weak and burn it.
        Upgrade(crystal, 0, 0, 0);
        Engine.Run(1.5f);
        Assert.True(weak.HasState("Burn"));

        Tower hero = Build("HeroTower", 9.5f, -5.5f);
        Enemy big = Spawn(9.5f, -3.5f, 400), near = Spawn(8.5f, -5.5f, 2);
        // Big, at strength 400, outlasts all twelve attacks. The damage must rise by 1 per attack
        // and stop at 10, while near keeps its 30.
        List<int> attacks = Enumerable.Range(0, 12).Select(i => NextAttack(big)).ToList();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10 }, attacks);
        Assert.Equal(30, near.Health);

        Upgrade(hero, 0, 0, 1);
        // After the path 0, 0, 1, one attack deals 22. Degrading and taking pick 0 instead gives
        // 20 and then 24.
        Assert.Equal(2 * 11, NextAttack(big));
        Degrade(hero);
        Upgrade(hero, 0);
        Assert.Equal(new[] { 2 * 10, 2 * 12 }, new[] { NextAttack(big), NextAttack(big) });
    }

    [Fact]
    public void TheGeneratorsStormFollowsItsLevelAndEndsAfterItThePowerOfTeslasAndTheHappyFairyRestartsNeighbours()
    {
        Battle();
        MegaTesla tesla = Build<MegaTesla>("MegaTesla", 4.5f, 2.5f);
        MegaTeslaEX teslaEX = Build<MegaTeslaEX>("MegaTeslaEX", 5.5f, 1.5f);
        Assert.Equal(40, tesla.AttackPower);
        Generator generator = Build<Generator>("Generator", 5.5f, 2.5f);
        Engine.Run(1.05f);
        Assert.True(tesla.HasState("Tower_Weather_Storm_Lv1"));
        // Storm Lv1 is expected to multiply attack by 1.25: tesla goes from 40 to 50, and the EX
        // to (60 + 5) × 1.25 = 81.25.
        Assert.Equal(40 * 1.25f, tesla.AttackPower, 3);
        Assert.Equal((60 + 1 * 5) * 1.25f, teslaEX.AttackPower, 3);

        Upgrade(generator, 0);
        Engine.Run(3f);
        Assert.True(tesla.HasState("Tower_Weather_Storm_Lv2"));
        Assert.Equal(40 * 1.5f, tesla.AttackPower, 3);
        // At Lv2 the factor is 1.5: tesla reaches 60, and the EX (60 + 10) × 1.5 = 105.
        Assert.Equal((60 + 2 * 5) * 1.5f, teslaEX.AttackPower, 3);

        // Within 1.1 s of the HappyFairyTower being built beside it, the generator's
        // AttackCooldown must go from above 0.5 to above 2.5.
        Assert.True(generator.AttackCooldown > 0.5f);
        Build("HappyFairyTower", 6.5f, 2.5f);
        Engine.Run(1.1f);
        Assert.True(generator.AttackCooldown > 2.5f);

        MapTowerManager.Instance.SellTower(generator);
        // 3 + 1.1 s after the sale, the storm state is gone and tesla is back at 40.
        Engine.Run(3 + 1.1f);
        Assert.False(tesla.HasState("Tower_Weather_Storm_Lv2"));
        Assert.Equal(40, tesla.AttackPower);
    }

    [Fact]
    public void TheTeslaHitsTheNearestAndPassesOnWhatItDoesNotNeedTheLemonsLaserRunsToTheBorder()
    {
        Battle();
        Build("MegaTesla", -6.5f, 0.5f);
        Enemy near = Spawn(-5.5f, 0.5f), second = Spawn(-4.5f, 1.5f), third = Spawn(-4.5f, -0.5f, 10);
        Engine.Run(2.3f);
        Assert.Equal(EnemyState.Death, near.EnemyState);
        Assert.Equal(EnemyState.Death, second.EnemyState);
        // Near and second, at 15 health each, die first. Third, at 150, loses 40 - 15 - 15 = 10.
        Assert.Equal(150 - (40 - 15 - 15), third.Health);

        Build("LemonTower", 6.5f, -4.5f);
        Enemy inLine = Spawn(3.5f, -4.5f, 10), farInLine = Spawn(0.5f, -4.5f, 10), aside = Spawn(2.5f, -2.5f, 10);
        Engine.Run(2f);
        // Both enemies on the row y = -4.5 lose 3 * 2 = 6, however far along it they are, while
        // aside, off that row, keeps 150.
        Assert.Equal(150 - 3 * 2, inLine.Health);
        Assert.Equal(150 - 3 * 2, farInLine.Health);
        Assert.Equal(150, aside.Health);
    }

    [Fact]
    public void MinesMakeMoneyEachCooldownTheMiniSunMoneyOnlyFromLevelTwoAndRockFromLevelThree()
    {
        Battle();
        Tower mine = Build("GoldMine", -1.5f, -2.5f);
        MiniSunTower miniSun = Build<MiniSunTower>("MiniSunTower", 9.5f, -5.5f);
        // Over 15.5 s, exactly two popups showing 15 must appear at the mine.
        Assert.Equal(2, Shown(mine, 15.5f).Count(n => n == 15));
        Upgrade(mine, 0, 0, 1);
        // After three upgrades the cooldown is expected at 5 - 1 - 2 = 2.
        Assert.Equal(5 - 1 - 2, mine.GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown));

        // The MiniSunTower shows nothing at level 1. After one upgrade it shows a single 10 within
        // 10.5 s and no rock cooldown; a second upgrade sets the rock cooldown to 20.
        Assert.Empty(Shown(miniSun, 1));
        Upgrade(miniSun, 0);
        Assert.Equal(new[] { 10f }, Shown(miniSun, 10.5f));
        Assert.Equal(0, miniSun.GetSpecialElementValue(SpecialElementType.RockProduceCooldown));
        Upgrade(miniSun, 0);
        Assert.Equal(20, miniSun.GetSpecialElementValue(SpecialElementType.RockProduceCooldown));
    }

    [Fact]
    public void AMatchLightsAFirecrackerThatLightsItsNeighbourOnceAndHealersMendTheMostHurtTower()
    {
        Battle();
        Build("FirecrackerTower", -6.5f, 0.5f);
        Build("FirecrackerTower", -5.5f, 0.5f);
        Build("MatchTower", -7.5f, 0.5f);
        // nearSecond is hit for 20, by the test's name from the second firecracker, while nearNone
        // at x = -2.5 keeps all 45.
        Enemy nearSecond = Spawn(-4.2f, 0.5f, 3), nearNone = Spawn(-2.5f, 0.5f, 3);
        Engine.Run(2.1f);
        Assert.Equal(45 - 20, nearSecond.Health);
        Assert.Equal(45, nearNone.Health);

        Tower wall = Build("Wall", 2.5f, 2.5f), electricWall = Build("ElectricWall", 3.5f, 2.5f);
        wall.GainHp(-100, TowerDamageType.EnemyBody);
        electricWall.GainHp(-300, TowerDamageType.EnemyBody);
        electricWall.GainHp(-50, TowerDamageType.Eletric);
        // The ElectricWall takes the 300 body damage but not the 50 electric damage, leaving it at
        // 100.
        Assert.Equal(100, electricWall.Health);
        Build("HealCrystal", 2.5f, 1.5f);
        Engine.Run(1.3f);
        Assert.Equal(300, wall.Health);
        // After 1.3 s the wall is expected at 300 and the ElectricWall at 100 + 5 + 20 = 125.
        Assert.Equal(100 + 5 + 20, electricWall.Health);
    }

    [Fact]
    public void BranchesAreUndoneByDegradingTheLockedTowerGoesOnUnlockAndTheFairyEatsALemon()
    {
        Battle();
        ElectricWall electricWall = Build<ElectricWall>("ElectricWall", -6.5f, 0.5f);
        Upgrade(electricWall, 0, 0, 1);
        electricWall.GainHp(-50, TowerDamageType.EnemyBullet);
        // Branch 1 is expected to give 400 + 200 health and to let a 50 bullet cost only 5. After
        // Degrade and 0.1 s, the same bullet costs the full 50.
        Assert.Equal(400 + 200 - 5, electricWall.Health);
        Degrade(electricWall);
        Engine.Run(0.1f);
        electricWall.GainHp(-50, TowerDamageType.EnemyBullet);
        Assert.Equal(400 + 200 - 5 - 50, electricWall.Health);

        MegaCastTower megaCast = Build<MegaCastTower>("MegaCastTower", -4.5f, 4.5f);
        Upgrade(megaCast, 0, 0, 1);
        // Branch 1 sets minRange to 2.5, and the degrade returns it to 0.
        Assert.Equal(2.5f, megaCast.minRange);
        Degrade(megaCast);
        Assert.Equal(0f, megaCast.minRange);

        Tower locked = Build("LockedTower", 0.5f, 0.5f);
        // After upgrade 0 and one step, the LockedTower's cell must be empty.
        Upgrade(locked, 0);
        Engine.Step();
        Assert.Null(MapTowerManager.Instance.GetTower(new Vector2(0.5f, 0.5f)));

        Build("FairyTower", 4.5f, -3.5f);
        Build("LemonTower", 5.5f, -3.5f);
        // Within 6 s the lemon's cell is empty, and the fairy's cell holds an AngryFairyTower.
        Engine.Run(6f);
        Assert.Null(MapTowerManager.Instance.GetTower(new Vector2(5.5f, -3.5f)));
        Assert.Equal("AngryFairyTower", MapTowerManager.Instance.GetTower(new Vector2(4.5f, -3.5f)).TowerData.towerName);

        Build("HealthRandomTower", 2.5f, 2.5f);
        Engine.Run(4.1f);
        // The HealthRandomTower must be replaced by a tower whose maxHealth is above 200.
        Assert.True(MapTowerManager.Instance.GetTower(new Vector2(2.5f, 2.5f)).TowerData.maxHealth > 200);
    }
}
