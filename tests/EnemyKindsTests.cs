/*
 * Tests the rules of single enemy kinds against the shipped game data, using the StartGame, Fight
 * and Play helpers from TestGame. One test runs level 4-2's waves and lists every kind that
 * spawned. Another walks every challenge's spawn list through death spawns and star skills to
 * check that each non-wall, non-boss enemy can be met. The rest start level 1-1, take enemies from
 * the pool with Spawn, hurt or kill them, and check live counts by name with Live or the health of
 * Wall towers. The expected numbers come from the shipped enemy and level data, so changing that
 * data means changing these assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class EnemyKindsTests
{
    // Level 1-1 started from the program, in its morning (no wave yet).
    static void StartLevel(Difficulty difficulty = Difficulty.Normal)
    {
        StartGame();
        Fight("1-1", 0);
        // The difficulty is set after Fight returns, so it is in place before the test's own Spawn
        // calls.
        GameDataManager.Instance.LevelDifficulty = difficulty;
    }

    static Enemy Spawn(string name, float x = 0, float y = 0)
    {
        // The enemy comes from the pool, not a fresh instantiate, so an enemy that died and went
        // back can be handed out again; the hexagon test relies on getting the same instance. Init
        // gets the position with z of 0 and an empty target list.
        Enemy enemy = PoolManager.Instance.GetObject(Resources.Load<GameObject>("Enemies/" + name)).GetComponent<Enemy>();
        enemy.Init(new Vector3(x, y, 0), 1, new List<TargetPosition>(), 0);
        return enemy;
    }

    /// <summary>
    /// FindObjectsOfType without the include-inactive flag skips disabled objects, so enemies that
    /// died and went back to the pool are not counted. The match is on the exact object name.
    /// </summary>
    static int Live(string name) => Object.FindObjectsOfType<Enemy>().Count(e => e.name == name);

    static Tower Wall(float x, float y) =>
        MapTowerManager.Instance.BuildTower(Resources.Load<GameObject>("Towers/Wall"), new Vector2(x, y), false).GetComponent<Tower>();

    [Fact]
    public void Level4_2sWavesBringItsLargeKindsAndWhatTheyLeave()
    {
        StartGame();
        // The script builds at cell 5.5, 1.5 and then lets the waves run for 50 seconds.
        Fight("4-2", 0, "click BuildButton(Clone)", "mouse 5.5 1.5", "down 0", "up 0", "wait 50");

        // Passing true also finds inactive enemies, so kinds that already died and returned to the
        // pool still count. Distinct and OrderBy make the check independent of how many of each
        // kind came and in what order.
        var spawned = Object.FindObjectsOfType(typeof(Enemy), true).Select(e => e.name).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { "LargeCircal", "LargeCircalWall1", "LargeCircalWall2", "LargeSquare", "LargeTriangle",
            "NormalCircal", "NormalCircalWall", "NormalTriangle", "SmallTriangle" }, spawned);
    }

    [Fact]
    public void EveryKindMeetsThePlayerInAChallengeOfTheMap()
    {
        string resources = Resources.Root;
        var reached = new HashSet<GameObject>();
        // The pattern only takes challenge files, whose names hold an underscore, such as
        // Level4-8_1.
        foreach (string file in Directory.GetFiles(Path.Combine(resources, "Levels"), "Level*_*.json"))
        {
            var level = Resources.Load<LevelData_SO>("Levels/" + Path.GetFileNameWithoutExtension(file));
            // The walk is depth first over a stack. Each prefab is expanded once, because
            // reached.Add returns false for one already seen, and that also ends loops between
            // kinds.
            var open = new Stack<GameObject>(level.enemySpawnDataList.Select(s => s.enemyPrefab));
            while (open.Count > 0)
            {
                GameObject prefab = open.Pop();
                if (!reached.Add(prefab)) continue;
                Enemy enemy = prefab.GetComponent<Enemy>();
                foreach (var kid in enemy.enemyData.initOnDeath) open.Push(kid.initPrefab);
                // Stars spawn other enemies through skillSpawn rather than initOnDeath, so both
                // star types are followed as well.
                if (enemy is NormalStar star) open.Push(star.skillSpawn);
                if (enemy is LargeStar largeStar) open.Push(largeStar.skillSpawn);
            }
        }
        // Every enemy file must be reached, except prefabs that carry an EnemyWall and names
        // starting with Boss.
        var missing = Directory.GetFiles(Path.Combine(resources, "Enemies"), "*.json")
            .Select(f => Resources.Load<GameObject>("Enemies/" + Path.GetFileNameWithoutExtension(f)))
            .Where(p => p.GetComponent<EnemyWall>() == null && !p.name.StartsWith("Boss") && !reached.Contains(p))
            .Select(p => p.name);
        Assert.Empty(missing);
        var types = Resources.Load<EnemyConstConfig>("Configs/EnemyConstConfig").enemyTypeDataList;
        // Each reached kind's enemyType must also appear in EnemyConstConfig's type list.
        Assert.All(reached, p => Assert.Contains(types, t => t.typeName == p.GetComponent<Enemy>().enemyData.enemyType));
    }

    [Fact]
    public void ShotDownQuadranglesTrianglesAndFortressesLeaveTheirKidsByDifficultyButAKilledSelfLeavesNone()
    {
        StartLevel(Difficulty.Expert);
        // On Expert, damage kills each of these three kinds. The live counts below show what they
        // leave: 4 SmallQuadrangle, 2 SmallTriangle and 3 NormalTrapezoid.
        Spawn("NormalQuadrangle").GainHp(-1000);
        Spawn("NormalTriangle").GainHp(-1000);
        Spawn("NormalFortress").GainHp(-1000);
        // The LargeQuadrangle is killed with KillSelf instead of damage, so it leaves no
        // NormalQuadrangle, and the count stays at 0.
        Spawn("LargeQuadrangle").KillSelf(true);
        Assert.Equal(4, Live("SmallQuadrangle"));
        Assert.Equal(2, Live("SmallTriangle"));
        Assert.Equal(3, Live("NormalTrapezoid"));
        Assert.Equal(0, Live("NormalQuadrangle"));

        GameDataManager.Instance.LevelDifficulty = Difficulty.Normal;
        // On Normal the two damage kills add two SmallQuadrangles (4 to 6) and one live
        // NormalQuadrangle.
        Spawn("NormalQuadrangle").GainHp(-1000);
        Spawn("LargeQuadrangle").GainHp(-1000);
        Assert.Equal(6, Live("SmallQuadrangle"));
        Assert.Equal(1, Live("NormalQuadrangle"));

        Enemy circal = Spawn("LargeCircal");
        // The walls are collected while the circle lives, because after its death they are
        // inactive and this call would no longer find them.
        EnemyWall[] walls = Object.FindObjectsOfType<EnemyWall>();
        Assert.Equal(new[] { 15, 45 }, walls.Select(w => w.MaxHealth).OrderBy(h => h));
        circal.GainHp(-1000);
        Assert.All(walls, w => Assert.False(w.gameObject.activeSelf));
    }

    [Fact]
    public void StarsShedSmallStarsOnEveryHitTheySurviveButNotOnStateDamage()
    {
        StartLevel();
        Enemy star = Spawn("NormalStar");
        Enemy large = Spawn("LargeStar");
        // A 5 damage hit on each star, both surviving, gives 3 SmallStars between them.
        star.GainHp(-5);
        large.GainHp(-5);
        Assert.Equal(3, Live("SmallStar"));
        // A true third argument is the state-damage case, and it sheds nothing.
        star.GainHp(-5, false, true);
        Assert.Equal(3, Live("SmallStar"));
        // The killing hit sheds nothing either.
        star.GainHp(-1000);
        Assert.Equal(3, Live("SmallStar"));
    }

    [Fact]
    public void DropletsCapAHitEllipticsShieldItAndTheGhostTakesNone()
    {
        StartLevel();
        Enemy droplet = Spawn("NormalDroplet");
        // A 50 hit leaves the droplet at 26, so the hit is capped. The 10 of state damage then
        // goes through whole, 26 to 16.
        droplet.GainHp(-50);
        Assert.Equal(26, droplet.Health);
        droplet.GainHp(-10, false, true);
        Assert.Equal(16, droplet.Health);

        Enemy elliptic = Spawn("LargeElliptic");
        elliptic.GainHp(-10);
        // Hits of 10 and then 4 leave the elliptic at 46.
        elliptic.GainHp(-4);
        Assert.Equal(46, elliptic.Health);

        Enemy ghost = Spawn("NormalGhost");
        ghost.GainHp(-1000);
        // Neither a 1000 hit nor a self kill moves the ghost: it keeps 10 health and stays Moving.
        ghost.KillSelf(true);
        Assert.Equal(10, ghost.Health);
        Assert.Equal(EnemyState.Moving, ghost.EnemyState);
    }

    [Fact]
    public void TheHexagonRegeneratesUntilItDiesAndComesBackFromThePoolWithOneRegeneration()
    {
        StartLevel();
        Enemy hexagon = Spawn("NormalHexagon");
        hexagon.GainHp(-10);
        // A 10 hit followed by 1.1 s of regeneration ends at 17.
        Engine.Run(1.1f);
        Assert.Equal(17, hexagon.Health);
        hexagon.GainHp(-1000);
        Assert.False(hexagon.HasState("Regenerate"));

        // The dead hexagon is the object the pool hands back. The repeated hit and run end at 17
        // again, so it comes back with one regeneration, not two.
        Assert.Same(hexagon, Spawn("NormalHexagon"));
        hexagon.GainHp(-10);
        Engine.Run(1.1f);
        Assert.Equal(17, hexagon.Health);
    }

    [Fact]
    public void ShotDownBlastsAndBulletsHurtTowersInReachAndTheMoonHealsItsNeighbours()
    {
        StartLevel();
        // Both walls start at 400, as the far-wall check shows. The near wall sits one cell above
        // the enemies spawned at 0.5, 1.5.
        Tower wall = Wall(0.5f, 2.5f);
        Tower far = Wall(-4.5f, -2.5f);
        // An explosion shot down next to the wall takes it from 400 to 380. A self kill at the
        // same spot does no harm.
        Spawn("NormalExplosion", 0.5f, 1.5f).GainHp(-1000);
        Assert.Equal(380, wall.Health);
        Spawn("NormalExplosion", 0.5f, 1.5f).KillSelf(true);
        Assert.Equal(380, wall.Health);

        Spawn("NormalHexagram", 0.5f, 1.5f).GainHp(-1000);
        // The hexagram's death leaves 6 bullets. After 0.5 s they have hit the near wall (380 to
        // 375) but not the far one.
        Assert.Equal(6, Object.FindObjectsOfType<HexagramBullet>().Length);
        Engine.Run(0.5f);
        Assert.Equal(375, wall.Health);
        Assert.Equal(400, far.Health);

        Enemy fortress = Spawn("LargeFortress", 3, -2);
        fortress.GainHp(-140);
        Spawn("LargeMoon", 3, -1).GainHp(-1000);
        // The fortress, one cell from the moon, is at the written sum, 110, after the moon's
        // death.
        Assert.Equal(10 + 5 * 20, fortress.Health);
    }

    [Fact]
    public void BodiesBounceOffTheTowerTheyHitPointersBlastAtTheirFirstBumpOnlyCloudsAndTheTruthPassThrough()
    {
        StartLevel();
        Tower wall = Wall(0.5f, 2.5f);
        Enemy square = Spawn("NormalSquare", 0.5f, 1.9f);
        // Two physics steps let the square touch the wall, take 5 from it and bounce back down at
        // speed 2.
        Engine.Step();
        Engine.Step();
        Assert.Equal(395, wall.Health);
        Assert.Equal(Vector2.down * 2, square.GetComponent<Rigidbody2D>().velocity);

        Spawn("NormalPointer", -0.5f, 1.3f);
        Spawn("NormalTriangle", -0.5f, 1.3f);
        Engine.Step();
        Engine.Step();
        // The pointer and the triangle together take the wall to 385. The next two steps leave it
        // there, so the pointer blasts only at its first bump.
        Assert.Equal(385, wall.Health);
        Engine.Step();
        Engine.Step();
        Assert.Equal(385, wall.Health);

        Tower other = Wall(-2.5f, -1.5f);
        Enemy cloud = Spawn("NormalCloud", -2.5f, -1.5f);
        Enemy truth = Spawn("TruthSquare", -2.5f, -1.5f);
        // The cloud is on the EnemyWall layer.
        Assert.Equal(LayerMask.NameToLayer("EnemyWall"), cloud.gameObject.layer);
        truth.GetComponent<Rigidbody2D>().velocity = cloud.GetComponent<Rigidbody2D>().velocity = Vector2.up;
        Engine.Step();
        Engine.Step();
        // Both bodies start at the second wall and are pushed up. The wall loses 25 in all, yet
        // both still move up afterwards, so they pass through.
        Assert.Equal(400 - 5 - 20, other.Health);
        Assert.True(truth.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(cloud.GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void TrapezoidsOnlySlowDownAndVanishWhenTheirTimeIsUp()
    {
        StartLevel();
        Enemy trapezoid = PoolManager.Instance.GetObject(Resources.Load<GameObject>("Enemies/LargeTrapezoid")).GetComponent<Enemy>();
        // This Init call passes an extra true argument, unlike Spawn.
        trapezoid.Init(new Vector3(-2, -2, 0), 1, new List<TargetPosition>(), 0, true);
        float speed = trapezoid.GetComponent<Rigidbody2D>().velocity.magnitude;
        Engine.Run(1f);
        // After one second the speed has dropped by 1 (checked to one decimal). After 3.2 more
        // seconds the trapezoid is dead and counted as one kill.
        Assert.Equal(speed - 1, trapezoid.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
        Engine.Run(3.2f);
        Assert.Equal(EnemyState.Death, trapezoid.EnemyState);
        Assert.Equal(1, LevelDataManager.Instance.EnemyKillCount);
    }
}
