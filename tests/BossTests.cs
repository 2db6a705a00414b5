/*
 * Checks the bosses of level 1-8. Every test starts the fight through StartFight, puts enemies in
 * with Spawn and then hurts them with GainHp or lets Engine time run. Spawn takes each enemy from
 * PoolManager's pool for the Enemies/ prefab named after the class and calls Init at the given
 * point with an empty route list. What the bosses leave behind is counted with Alive, which
 * matches live enemies by name against a prefab, and their effect on the sun tower is read from
 * its Health.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class BossTests
{
    // A boss level's fight has begun: its managers, map and sun tower (7.5, 0.5) run, the sun tower's
    // first invincible seconds are over and no wave has come yet.
    static void StartFight()
    {
        StartGame();
        Fight("1-8", 0, "log off", "wait 6");
    }

    /// <summary>
    /// The prefab path is "Enemies/" plus the class name, so Spawn&lt;BossStar&gt; loads
    /// Enemies/BossStar.
    /// </summary>
    static T Spawn<T>(float x, float y) where T : Enemy
    {
        T enemy = PoolManager.Instance.GetObject(Resources.Load<GameObject>("Enemies/" + typeof(T).Name)).GetComponent<T>();
        enemy.Init(new Vector3(x, y), 1, new List<TargetPosition>(), 0);
        return enemy;
    }

    // The live enemies made from that prefab.
    static int Alive(GameObject prefab) => Array.FindAll(Object.FindObjectsOfType<Enemy>(), e => e.name == prefab.name).Length;

    /// <summary>
    /// Looked up anew on each read, so it always gives whichever SunTower is live at that moment.
    /// </summary>
    static Tower SunTower => Object.FindObjectOfType<SunTower>();

    [Fact]
    public void ABossLevelBringsItsBossToItsMusicOnTheLastDayAndIsWonWhenTheDayIsOver()
    {
        StartFight();
        TMPro.TextMeshProUGUI title = DamageNumberManager.Instance.titleFadeText.GetComponent<TMPro.TextMeshProUGUI>();
        // After 120 seconds the title shows the last day, yet no BossTriangle is out; 20 more
        // seconds bring exactly one.
        Engine.Run(120);
        Assert.Equal("The last day", title.text);
        Assert.Empty(Object.FindObjectsOfType<BossTriangle>());

        Engine.Run(20);
        Assert.Equal("Boss", Array.Find(AudioManager.Instance.GetComponents<AudioSource>(), s => s.loop).clip.name);
        BossTriangle boss = Assert.Single(Object.FindObjectsOfType<BossTriangle>());
        boss.GainHp(-boss.MaxHealth);
        // Taking all its health at once kills it and leaves three of its first initOnDeath prefab
        // alive.
        Assert.Equal(3, Alive(boss.enemyData.initOnDeath[0].initPrefab));

        Engine.Run(50);
        Assert.Equal(LevelState.Win, LevelStateManager.Instance.CurrentLevelState);
        Assert.Equal("Clear!", title.text);
    }

    [Fact]
    public void TheSunTowerHurtBelowAFifthInTheDelayedWinIsRescuedAndTheLevelWon()
    {
        StartFight();
        // With spawning off, no wave can hurt the sun tower while the loop steps frame by frame
        // into the delayed win.
        LevelSpawnManager.Instance.enabled = false;
        while (!LevelTimeManager.Instance.UsingDelayWin()) Engine.Step();
        SunTower.Health = 60;
        UnityEngine.Random.InitState(14); // a seed whose rescue took health away
        // From 60, a hit of 10 alone would leave 50, so a Health above 50 shows that the rescue
        // raised it.
        SunTower.GainHp(-10, TowerDamageType.EnemyBody);
        Assert.True(SunTower.Health > 50);
        Assert.Equal(LevelState.Win, LevelStateManager.Instance.CurrentLevelState);
    }

    [Fact]
    public void TheCircleBossWallsTakeTheirShareOfItsHealthAndDieWithIt()
    {
        StartFight();
        BossCircal boss = Spawn<BossCircal>(0, 0);
        BossCircalWall[] walls = Object.FindObjectsOfType<BossCircalWall>();
        // Sorted by MaxHealth, largest first, so walls[0] is the 100 wall and walls[1] the 50 one.
        Array.Sort(walls, (a, b) => b.MaxHealth - a.MaxHealth);

        Assert.Equal(new[] { 100, 50 }, Array.ConvertAll(walls, w => w.MaxHealth));
        walls[1].GainHp(-50);
        Assert.False(walls[1].gameObject.activeSelf);
        // Killing the smaller wall alone leaves the boss moving.
        Assert.Equal(EnemyState.Moving, boss.EnemyState);

        // A hit of 100 on the boss also puts the remaining wall into Death and deactivates it.
        boss.GainHp(-100);
        Assert.Equal(EnemyState.Death, walls[0].EnemyState);
        Assert.False(walls[0].gameObject.activeSelf);
    }

    [Fact]
    public void DropletAndEllipseCutTheDamageOfHitsButNotOfStates()
    {
        StartFight();
        BossDroplet droplet = Spawn<BossDroplet>(0, 0);
        BossElliptic ellipse = Spawn<BossElliptic>(0, 2);

        droplet.GainHp(-30);
        Assert.Equal(95, droplet.Health);
        // A plain hit of 30 took only 25 or so, leaving 95; this call with both flags set takes
        // the full 30, from 95 to 65.
        droplet.GainHp(-30, true, true);
        Assert.Equal(65, droplet.Health);

        ellipse.GainHp(-10);
        ellipse.GainHp(-3);
        Assert.Equal(94, ellipse.Health);
        // The flagged 10 comes off whole, from 94 to 84, while the two plain hits before it were
        // cut.
        ellipse.GainHp(-10, true, true);
        Assert.Equal(84, ellipse.Health);
    }

    [Fact]
    public void TheStarBringsForthAnEnemyForEachHitButNotForStatesOrItsKillingHit()
    {
        StartFight();
        BossStar star = Spawn<BossStar>(0, 0);

        star.GainHp(-10);
        star.GainHp(-10);
        Assert.Equal(2 * star.spawnCount, Alive(star.skillSpawn));
        // This call with its second flag set and the killing hit of 1000 add no spawns, so the
        // count stays at twice spawnCount.
        star.GainHp(-10, false, true);
        star.GainHp(-1000);
        Assert.Equal(2 * star.spawnCount, Alive(star.skillSpawn));
    }

    [Fact]
    public void SummonersSendOutAsManyAsTheDifficultySays()
    {
        StartFight();
        BossFortress fortress = Spawn<BossFortress>(0, 0);
        BossQuadrangle quadrangle = Spawn<BossQuadrangle>(0, -3);
        int sent = 0, born = 0;
        // Counts add up over the three difficulties because earlier summons stay alive; on Expert
        // the quadrangle sends its full spawnCount, with 0 taken off.
        foreach (var (difficulty, fortressCount, quadrangleDecrease) in new[] { (Difficulty.Normal, fortress.spawnCountNormal,
            quadrangle.spawnDecreaseNormal), (Difficulty.Hard, fortress.spawnCountHard, quadrangle.spawnDecreaseHard), (Difficulty.Expert, fortress.spawnCountExpert, 0) })
        {
            GameDataManager.Instance.LevelDifficulty = difficulty;
            fortress.StartCoroutine(fortress.Skill());
            quadrangle.StartCoroutine(quadrangle.Skill());
            // 1.3 seconds are run so that both skill coroutines have sent their enemies before
            // counting.
            Engine.Run(1.3f);
            Assert.Equal(sent += fortressCount, Alive(fortress.skillInit));
            Assert.Equal(born += quadrangle.spawnCount - quadrangleDecrease, Alive(quadrangle.skillInit));
        }
    }

    [Fact]
    public void TheBlastBossHurtsTheTowersAroundOnlyWhenAHitKillsIt()
    {
        StartFight();
        GameDataManager.Instance.LevelDifficulty = Difficulty.Hard;
        // Spawned two units above the sun tower, which stands at (7.5, 0.5).
        BossExplosion quiet = Spawn<BossExplosion>(7.5f, 2.5f);
        GameObject kid = quiet.enemyData.initOnDeath[0].initPrefab;
        // KillSelf(true) ends it with no hit, so the sun tower keeps 2000 and no children appear.
        // The killing hit below takes 200 at Hard and leaves two children.
        quiet.KillSelf(true);
        Assert.Equal(2000, SunTower.Health);
        Assert.Equal(0, Alive(kid));

        BossExplosion killed = Spawn<BossExplosion>(7.5f, 2.5f);
        killed.GainHp(-1000);
        Assert.Equal(1800, SunTower.Health);
        Assert.Equal(2, Alive(kid));
    }

    [Fact]
    public void ThePointerBlastsTheTowersAroundAtItsFirstCrashOnly()
    {
        StartFight();
        BossPointer pointer = Spawn<BossPointer>(6.6f, 0.5f);
        Engine.Run(0.1f);
        Assert.Equal(2000 - 40 - 100, SunTower.Health);
        // Placed 0.9 left of the sun tower, the pointer has cost it 140 (40 and 100) within 0.1 s.
        // The next second may take up to 40 more, but never a second 140.
        Engine.Run(1f);
        Assert.InRange(SunTower.Health, 2000 - 80 - 100, 2000 - 40 - 100);
    }

    [Fact]
    public void TheHexagramFiresBurstsAndARingWhenAHitKillsIt()
    {
        StartFight();
        BossHexagram hexagram = Spawn<BossHexagram>(0, 0);
        // After 4.6 s, five skill bursts of bulletNumberSkill are out; the killing hit then adds
        // one ring of bulletNumber.
        Engine.Run(4.6f);
        Assert.Equal(5 * hexagram.bulletNumberSkill, Object.FindObjectsOfType<HexagramBullet>().Length);
        hexagram.GainHp(-1000);
        Assert.Equal(5 * hexagram.bulletNumberSkill + hexagram.bulletNumber, Object.FindObjectsOfType<HexagramBullet>().Length);
    }

    [Fact]
    public void TheMoonHealsAndTheDiamondSpeedsUpTheEnemiesAroundThem()
    {
        StartFight();
        BossMoon moon = Spawn<BossMoon>(0, 0);
        BossDiamond diamond = Spawn<BossDiamond>(0, 0);
        Enemy circal = Spawn<NormalCircal>(1, 0);
        circal.GainHp(-5);

        moon.StartCoroutine(moon.Skill());
        diamond.StartCoroutine(diamond.Skill());
        // Within 0.3 s the moon's skill brings the circle back from 5 below its maximum. The
        // diamond's skill gives the circle SpeedUp, but not the moon.
        Engine.Run(0.3f);
        Assert.Equal(circal.MaxHealth, circal.Health);
        Assert.True(circal.HasState("SpeedUp"));
        Assert.False(moon.HasState("SpeedUp"));
    }

    [Fact]
    public void TheTrapezoidFadesAwayAfterItsTimeLeavingNothingWhileAKillingHitSplitsIt()
    {
        StartFight();
        BossTrapezoid faded = Spawn<BossTrapezoid>(0, 0);
        GameObject kid = faded.enemyData.initOnDeath[0].initPrefab;
        // Run to 0.1 s short of exsitTime, it still moves; 0.2 s later, past that time, it is dead
        // and has left none of its initOnDeath enemies. A killing hit on a second one leaves two.
        Engine.Run(faded.exsitTime - 0.1f);
        Assert.Equal(EnemyState.Moving, faded.EnemyState);
        Engine.Run(0.2f);
        Assert.Equal(EnemyState.Death, faded.EnemyState);
        Assert.Equal(0, Alive(kid));

        BossTrapezoid killed = Spawn<BossTrapezoid>(0, 0);
        killed.GainHp(-1000);
        Assert.Equal(2, Alive(kid));
    }
}
