/*
 * Plays the game through TestGame's StartGame and Play commands on level 1-4 and checks the towers
 * named in Towers, from AngryFairyTower to EarthTower, by building them on map cells and running
 * the game for set seconds. Battle loads and starts the level, Build places a prefab from
 * Resources through MapTowerManager, At reads back whatever tower stands on a cell, Foe adds a
 * standing enemy, and Upgrade buys upgrades for the tower's current level. Tests call Battle
 * before any of these, because they go through the level's manager instances. Many run times end a
 * little after the moment being checked, so that the check falls just past it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class TowersAngryFairyToEarthTests
{
    /// <summary>
    /// Names as they appear in TowerData.towerName. The first test checks every one against the
    /// game's tower lists, the mod API and the save data.
    /// </summary>
    static readonly string[] Towers = { "AngryFairyTower", "AppleTower", "ArmedGoldMine", "ArrowTowerEX", "ArrowTowerTower",
        "AttackRandomTower", "BabyArrowTower", "BakaArrowTower", "BarbedWall", "Bomb", "BoobyTrap", "BookTower", "BottleTower",
        "BugTower", "BullerProofWall", "CandyTowerA", "CandyTowerB", "Cannon", "CannonEX", "CastTower", "CheeseTower", "CoffeeTower",
        "Congealer", "Crossbow", "CrystalApple", "CrystalMine", "CrystalWatermelonTower", "CycloneTower", "DamageAmplifier",
        "DebugTower", "DeepGoldMine", "EarthTower" };

    // Starts the game and level 1-4 (the shared map) with the sun tower's own income stopped.
    static void Battle(params string[] more)
    {
        StartGame();
        // The commands are played in order: load the level, wait 3, press the prepare-start
        // button, and then any extra commands passed in more.
        Play(new[] { "call GameManager.LoadLevel Levels/Level1-4 0 false", "wait 3", "click PrepareStartButton" }.Concat(more).ToArray());
        // FindObjectOfType can only find the SunTower once the level is loaded, so this line must
        // follow Play.
        UnityEngine.Object.FindObjectOfType<SunTower>().enabled = false;
    }

    /// <summary>
    /// Loads the prefab by name from Resources/Towers and builds it at the given coordinates, which
    /// the tests always give at .5 offsets. The result can later be cast to a subclass such as
    /// BabyArrowTower.
    /// </summary>
    static Tower Build(string name, float x, float y) => MapTowerManager.Instance.BuildTower(
        Resources.Load<GameObject>("Towers/" + name), new Vector2(x, y), false, false).GetComponent<Tower>();

    /// <summary>
    /// The tests rely on this returning null once a tower has left its cell, for example after a
    /// bomb falls.
    /// </summary>
    static Tower At(float x, float y) => MapTowerManager.Instance.GetTower(new Vector2(x, y));

    // A square enemy that stands still, with 15 health a strength; a pool of its own keeps the level's waves from reusing it.
    static Enemy Foe(float x, float y, float strength = 10)
    {
        // Init gets an empty target list, so the enemy has no path to follow. At the default
        // strength of 10 the tests expect 150 health.
        Enemy enemy = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Enemies/NormalSquare")).GetComponent<Enemy>();
        enemy.name = "Foe";
        enemy.Init(new Vector3(x, y), strength, new List<TargetPosition>(), 0);
        return enemy;
    }

    static void Upgrade(Tower tower, params int[] choices)
    {
        // The filter re-reads tower.Level on every pass, so each choice indexes the upgrades for
        // whatever level the tower has after the previous purchase. ElementAt throws when a choice
        // is past the end of that list.
        foreach (int choice in choices)
            tower.TowerUpgrade(tower.UpgradeList_SO.upgradeList.Where(u => u.needTowerLevel == tower.Level).ElementAt(choice));
    }

    [Fact]
    public void EveryTowerFromAngryFairyToEarthIsInTheListsAllTowerModGivesTheModApiFindsItAndTheSaveNamesItTheSupporterOnesStayBehindTheDlc()
    {
        // StartGame(null) starts the program without loading a level. GetAllTowers(true) returns
        // the list that includes the DLC towers, while the parameterless call is checked to keep
        // Cannon and leave out BugTower.
        StartGame(null);

        List<string> all = ConstManager.Instance.gameConstConfig.GetAllTowers(true).ConvertAll(t => t.GetComponent<Tower>().TowerData.towerName);
        // Assert.Single requires each name exactly once in the full list, so a duplicate entry
        // also fails.
        Assert.All(Towers, name => Assert.Single(all, name));
        Assert.All(Towers, name => Assert.Equal(name, ModTowerAPI.Instance.GetTowerPrefab(name).GetComponent<Tower>().TowerData.towerName));
        // Comparing whole sequences also checks that GetTowerObject returns the towers in the
        // order the names were given.
        Assert.Equal(Towers, new GameSaveData().GetTowerObject(Towers.ToList()).ConvertAll(t => t.GetComponent<Tower>().TowerData.towerName));
        List<GameObject> withoutDlc = ConstManager.Instance.gameConstConfig.GetAllTowers();
        Assert.Contains(Resources.Load<GameObject>("Towers/Cannon"), withoutDlc);
        Assert.DoesNotContain(Resources.Load<GameObject>("Towers/BugTower"), withoutDlc);
        Assert.Contains(Resources.Load<GameObject>("Towers/BugTower"), GameManager.Instance.supportTowers);
    }

    [Fact]
    public void TheArmedGoldMineBuildsOnGoldAndPaysOncePerCooldownAndLightningCannotHurtTheDeepMineTheEXArrowOrTheEarthTower()
    {
        Battle();
        // The same mine's tilemapType must be refused at (0.5, 0.5) and accepted at (-1.5, -2.5),
        // where the mine is then built.
        Assert.False(MapTowerManager.Instance.CanBuild(new Vector2(0.5f, 0.5f), Resources.Load<GameObject>("Towers/ArmedGoldMine").GetComponent<Tower>().TowerData.tilemapType));
        Assert.True(MapTowerManager.Instance.CanBuild(new Vector2(-1.5f, -2.5f), Resources.Load<GameObject>("Towers/ArmedGoldMine").GetComponent<Tower>().TowerData.tilemapType));
        Tower mine = Build("ArmedGoldMine", -1.5f, -2.5f);
        int money = LevelDataManager.Instance.Money;
        // 10.05 s is just past the first payment, which adds 10. After upgrade 0, another 5 s must
        // add 15 more, giving money + 25.
        Engine.Run(10.05f);
        Assert.Equal(money + 10, LevelDataManager.Instance.Money);
        Upgrade(mine, 0);
        Engine.Run(5f);
        Assert.Equal(money + 25, LevelDataManager.Instance.Money);

        // All four towers are built on the same cell (3.5, 1.5) one after another. Engine.Step
        // after each sale lets the sale finish before the next tower is built there.
        foreach (string name in new[] { "DeepGoldMine", "ArrowTowerEX", "EarthTower", "ArmedGoldMine" })
        {
            Tower tower = Build(name, 3.5f, 1.5f);
            tower.GainHp(-30, TowerDamageType.Eletric);
            // Of the four towers, only ArmedGoldMine loses the 30 electric damage; the others must
            // still be at MaxHealth.
            Assert.Equal(name == "ArmedGoldMine" ? tower.MaxHealth - 30 : tower.MaxHealth, tower.Health);
            MapTowerManager.Instance.SellTower(tower);
            Engine.Step();
        }
    }

    [Fact]
    public void BombsBlowUpOnlyTheEnemiesInTheirRadiusWhenTheyFallAndFreeTheirCell()
    {
        Battle();
        Tower bomb = Build("Bomb", 0.5f, 0.5f);
        Tower trap = Build("BoobyTrap", -3.5f, 0.5f);
        Enemy near = Foe(2.3f, 0.5f), far = Foe(3f, 0.5f), byTrap = Foe(-2f, 0.5f);
        // The runs of 4.9 s and then 0.2 s bracket the bomb's fall. Before it, near is still at
        // 150. After it, near is at 100, while far at x = 3 keeps 150 because it is outside the
        // radius.
        Engine.Run(4.9f);
        Assert.Equal(150, near.Health);
        Engine.Run(0.2f);
        Assert.Equal(new[] { 100, 150 }, new[] { near.Health, far.Health });
        Assert.Null(At(0.5f, 0.5f));

        Engine.Run(5f);
        // After 10 s the trap is expected at 50 health. The last 50 of body damage from byTrap
        // then sets it off, taking byTrap from 150 down to 70 and emptying the trap's cell.
        Assert.Equal(50, trap.Health);
        trap.GainHp(-50, TowerDamageType.EnemyBody, byTrap);
        Assert.Equal(70, byTrap.Health);
        Assert.Null(At(-3.5f, 0.5f));
    }

    [Fact]
    public void CandiesAndCoffeeFeedTheTowersAroundWhenTheyMeltAndTheCoffeeWearsOffAfter30Seconds()
    {
        Battle();
        Tower wall = Build("Wall", 0.5f, 1.5f), arrow = Build("ArrowTower", 1.5f, 0.5f), far = Build("ArrowTower", 4.5f, 0.5f);
        // The wall is hurt first so that the candy's healing shows: after CandyTowerA melts it is
        // expected at 150 of 600.
        wall.GainHp(-300);
        Build("CandyTowerA", 0.5f, 0.5f);
        Engine.Run(2.1f);
        Assert.Equal(new[] { 150, 600 }, new[] { wall.Health, wall.MaxHealth });

        Build("CandyTowerB", 0.5f, 0.5f);
        Engine.Run(2.1f);
        // Each tower is built on (0.5, 0.5) 2.1 s after the previous one, by which time the
        // previous one has left that cell. Only the adjacent arrow tower goes from 10 to 15; far,
        // three cells away, stays at 10.
        Assert.Equal(new[] { 0f, 15f, 10f }, new[] { wall.AttackPower, arrow.AttackPower, far.AttackPower });

        Build("CoffeeTower", 0.5f, 0.5f);
        Engine.Run(2.1f);
        Assert.Equal(0.25f, arrow.AttackTime, 3);
        Assert.True(arrow.HasState("Tower_CoffeeTower"));
        // After 30 s more, the coffee state is gone and AttackTime is back from 0.25 to 0.5,
        // compared to three decimals.
        Engine.Run(30f);
        Assert.False(arrow.HasState("Tower_CoffeeTower"));
        Assert.Equal(0.5f, arrow.AttackTime, 3);
    }

    [Fact]
    public void TheBugTowerTurnsIntoTheRecipeItsNeighboursMatchExactlyElseOneTheyCoverElseItShowsAHint()
    {
        Battle();
        // Each tuple gives a BugTower's x and how many ArrowTowers surround it. i % 3 walks
        // through x-1, x and x+1, on the row above (y 1.5) for i < 3 and on the row below (y -0.5)
        // after that. So 3 arrows fill only the top row, 5 add two more cells below, and 0 leaves
        // the tower alone.
        foreach (var (x, arrows) in new[] { (-4.5f, 3), (0.5f, 5), (4.5f, 0) })
        {
            Build("BugTower", x, 0.5f);
            for (int i = 0; i < arrows; i++) Build("ArrowTower", x - 1 + i % 3, i < 3 ? 1.5f : -0.5f);
        }
        Engine.Run(5.2f);
        Assert.Equal("ArrowTowerEX", At(-4.5f, 0.5f).TowerData.towerName);
        Assert.Equal("ArrowTowerTower", At(0.5f, 0.5f).TowerData.towerName);
        // The bug tower with no neighbours leaves its cell empty.
        Assert.Null(At(4.5f, 0.5f));

        // Sold before it falls, it goes without an error.
        var output = System.Console.Out;
        // Console output is captured only while the sold bug tower goes, and is restored before
        // the assert so that later output reaches the real console.
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        MapTowerManager.Instance.SellTower(Build("BugTower", 4.5f, 0.5f));
        Engine.Step();
        System.Console.SetOut(output);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void AnAppleAmongFourCrystalMinesGrowsIntoACrystalAppleWhoseFallHealsThenPoisonsTheEnemiesForItsTime()
    {
        Battle();
        foreach (var (x, y) in new[] { (-0.5f, 1.5f), (1.5f, 1.5f), (-0.5f, -0.5f), (1.5f, -0.5f) }) Build("CrystalMine", x, y);
        Build("AppleTower", 0.5f, 0.5f);
        Enemy enemy = Foe(2f, 0.5f);
        // The foe starts at 150, and 50 damage leaves it at 100. The crystal apple's fall is then
        // expected to heal it to 110.
        enemy.GainHp(-50);
        Engine.Run(10.1f);
        Assert.Equal(110, enemy.Health);
        Tower apple = At(0.5f, 0.5f);
        Assert.Equal("CrystalApple", apple.TowerData.towerName);

        Engine.Run(4f);
        Assert.True(enemy.HasState("Enemy_Poison"));
        Engine.Run(6.7f);
        Assert.False(enemy.HasState("Enemy_Poison"));
        // The expected value works out as 120 - 13 * 5 = 55 once the poison has ended.
        Assert.Equal(120 - 13 * 5, enemy.Health);
    }

    [Fact]
    public void ThePouredBottleHealsTheTowersAroundTeachesTheBabyArrowTowerAndAPaidBabyTakesItsPlace()
    {
        Battle();
        Tower bottle = Build("BottleTower", 0.5f, 0.5f), baby = Build("BabyArrowTower", 1.5f, 0.5f), wall = Build("Wall", -0.5f, 0.5f);
        Build("Cannon", 2.5f, 0.5f);
        wall.GainHp(-200);
        bottle.GainHp(-80);
        int money = LevelDataManager.Instance.Money;
        // TechLevel is set to 4 before the click. The Play commands move the mouse onto the
        // bottle, click it, and press the UpgradeButton clone marked #1.
        LevelDataManager.Instance.TechLevel = 4;
        Play("mouse 0.5 0.5", "down 0", "up 0", "click UpgradeButton(Clone)#1");

        Assert.Equal(250, wall.Health);
        Tower cannon = baby.GetComponentsInChildren<Tower>().Single(t => t != baby);
        Assert.Equal("Cannon", cannon.TowerData.towerName);
        Assert.True(baby.transform.Find("Study0").gameObject.activeSelf);
        Tower newBaby = At(0.5f, 0.5f);
        // A new BabyArrowTower stands in the bottle's cell with 70 health, and money has dropped
        // by 10 + 50 = 60.
        Assert.Equal(new object[] { "BabyArrowTower", 70, money - 10 - 50 }, new object[] { newBaby.TowerData.towerName, newBaby.Health, LevelDataManager.Instance.Money });

        BabyArrowTower learner = (BabyArrowTower)baby;
        learner.StudyATower();
        learner.StudyATower();
        // GetComponentsInChildren also returns baby itself, so a count of 3 means baby plus two
        // learned towers after the two extra studies.
        Assert.Equal(3, baby.GetComponentsInChildren<Tower>().Length);
    }

    [Fact]
    public void TheCheeseHoldsTheEnemiesInItsRangeFor20SecondsThenTheyDieWithIt()
    {
        Battle();
        Build("CheeseTower", 0.5f, 0.5f);
        Enemy caught = Foe(1.5f, 0.5f), free = Foe(4f, 0.5f);
        Engine.Run(1f);
        // The enemy one cell from the cheese is held at speed rate 0, while the one 3.5 cells away
        // keeps 1.
        Assert.Equal(new[] { 0f, 1f }, new[] { caught.SpeedMulRate, free.SpeedMulRate });
        // 1 s plus 19.2 s runs just past the 20 s hold.
        Engine.Run(19.2f);
        Assert.Equal(new[] { EnemyState.Death, EnemyState.Moving }, new[] { caught.EnemyState, free.EnemyState });
        Assert.Null(At(0.5f, 0.5f));
    }

    [Fact]
    public void LobbedShellsFlyOverTheNearEnemyTheCatapultsHitsThreeOfAClusterAndTheDebugShellHitsThemAll()
    {
        Battle();
        Build("CastTower", 0.5f, 0.5f);
        Build("DebugTower", -5.5f, 0.5f);
        Enemy near = Foe(1.5f, 0.5f);
        // Range(-2, 5) gives i = -2 to 2, which places five foes 0.55 apart along x = 4.5. Exactly
        // three must drop to 135 and two must stay at 150.
        Enemy[] cluster = Enumerable.Range(-2, 5).Select(i => Foe(4.5f, 0.5f + i * 0.55f)).ToArray();
        // Range(-1, 3) places three foes at x = -6.05, -5.5 and -4.95. All three must end at one
        // shared health value, below 150.
        Enemy[] bugs = Enumerable.Range(-1, 3).Select(i => Foe(-5.5f + i * 0.55f, 3f)).ToArray();
        Engine.Run(2.6f);
        Assert.Equal(150, near.Health);
        Assert.Equal(3, cluster.Count(e => e.Health == 135));
        Assert.Equal(2, cluster.Count(e => e.Health == 150));
        Assert.Single(bugs.Select(e => e.Health).Distinct());
        Assert.True(bugs[0].Health < 150);
    }

    [Fact]
    public void TheThirdUpgradesBranchesHoldTheirRulesUntilDegradedWallsThornAndShrugOffBullets()
    {
        Battle();
        Tower crossbow = Build("Crossbow", 0.5f, 0.5f);
        // The path 0, 0, 1 takes the crossbow to 40 attack. Building a second Crossbow diagonally
        // at (1.5, 1.5) must drop it to 20.
        Upgrade(crossbow, 0, 0, 1);
        Assert.Equal(40f, crossbow.AttackPower);
        Build("Crossbow", 1.5f, 1.5f);
        Assert.Equal(20f, crossbow.AttackPower);

        Tower baka = Build("BakaArrowTower", -4.5f, 0.5f);
        Upgrade(baka, 0, 0, 1);
        foreach (var (x, y) in new[] { (-5.5f, 1.5f), (-3.5f, 1.5f), (-5.5f, -0.5f), (-4.5f, -0.5f) }) Build("BakaArrowTower", x, y);
        // With four more BakaArrowTowers around it, AttackTime is expected at 0.4 + 0.6. Degrading
        // the last upgrade must return it to 0.4.
        Assert.Equal(0.4f + 0.6f, baka.AttackTime, 3);
        baka.TowerDegrade(baka.HistoryUpgradeList.Last());
        Assert.Equal(0.4f, baka.AttackTime, 3);

        Tower wall = Build("BullerProofWall", 4.5f, 3.5f);
        wall.GainHp(-100, TowerDamageType.EnemyBullet);
        // The test expects 100 bullet damage to leave the BullerProofWall at 295.
        Assert.Equal(295, wall.Health);
        Upgrade(wall, 0, 0, 0);
        int health = wall.Health;
        wall.GainHp(-100, TowerDamageType.EnemyExplose);
        Assert.Equal(health, wall.Health);
        wall.TowerDegrade(wall.HistoryUpgradeList.Last());
        health = wall.Health;
        wall.GainHp(-100, TowerDamageType.Eletric);
        // After the degrade, 100 electric damage must cost the wall only 5.
        Assert.Equal(health - 5, wall.Health);

        Tower barbed = Build("BarbedWall", 4.5f, -1.5f);
        Enemy enemy = Foe(6.5f, -1.5f);
        barbed.GainHp(-50, TowerDamageType.EnemyBody, enemy);
        Assert.Equal(145, enemy.Health);
        // The foe at strength 10 starts at 150 and is expected at 145 after touching the barbed
        // wall. 1.05 s later the wall is expected at 252.
        Engine.Run(1.05f);
        Assert.Equal(252, barbed.Health);
    }

    [Fact]
    public void SupportTowersGiveTheirNeighboursStatesOfTheirLevelForAWhile()
    {
        Battle();
        Tower arrow = Build("ArrowTower", 0.5f, 0.5f);
        Tower amplifier = Build("DamageAmplifier", 1.5f, 0.5f);
        Engine.Run(1f);
        Assert.Equal(20f, arrow.AttackPower);
        // After the amplifier is sold, 3.1 s pass before the arrow tower's attack drops from 20
        // back to 10, so the state outlasts the tower that gave it.
        MapTowerManager.Instance.SellTower(amplifier);
        Engine.Run(3.1f);
        Assert.Equal(10f, arrow.AttackPower);

        Tower congealer = Build("Congealer", -0.5f, 0.5f);
        Upgrade(congealer, 0);
        Engine.Run(1.1f);
        // Once upgraded to level 2, the Congealer must give the Lv2 states and no Lv1 state.
        Assert.True(arrow.HasState("Tower_Snowy_Lv2") && arrow.HasState("Tower_Weather_Snowy_Lv2"));
        Assert.False(arrow.HasState("Tower_Snowy_Lv1"));

        Tower cyclone = Build("CycloneTower", -4.5f, 0.5f);
        Build("EarthTower", -3.5f, 0.5f);
        Engine.Run(1.1f);
        // The EarthTower beside the cyclone adds the Heatwave weather state but not
        // Tower_Heatwave_Lv1, and BulletNumber is expected at 4.
        Assert.Equal(4, cyclone.BulletNumber);
        Assert.True(cyclone.HasState("Tower_Weather_Storm_Lv1") && cyclone.HasState("Tower_Weather_Heatwave_Lv1"));
        Assert.False(cyclone.HasState("Tower_Heatwave_Lv1"));
    }

    [Fact]
    public void TheAngryFairyShootsTheNearestOtherTowerAndTheRandomTowerLeavesAnAttackerInItsCell()
    {
        Battle();
        Tower fairy = Build("AngryFairyTower", 0.5f, 0.5f);
        Tower arrow = Build("ArrowTower", 2.5f, 0.5f), wall = Build("Wall", 0.5f, 3.5f);
        Build("AttackRandomTower", -4.5f, 0.5f);
        Engine.Run(4.1f);
        // The arrow tower, two cells away, is hit. The fairy itself and the wall, three cells
        // away, keep 100 and 400.
        Assert.True(arrow.Health < 100);
        Assert.Equal(new[] { 100, 400 }, new[] { fairy.Health, wall.Health });
        Assert.NotEqual(0f, At(-4.5f, 0.5f).TowerData.attackPower);

        // Data that needs no target: a new one fires where it stands, with no target searched.
        fairy.TowerData.needTarget = false;
        // The needTarget change stays on the fairy's TowerData, which this second AngryFairyTower
        // is expected to read.
        Tower calm = Build("AngryFairyTower", 4.5f, 0.5f);
        Engine.Run(1.1f);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<HexagramBullet>(), b => (Vector2)b.transform.position == (Vector2)calm.transform.position);
    }
}
