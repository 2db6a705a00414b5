/*
 * Tests the base Enemy on prefabs built in code, over a minimal set of managers instead of game
 * content. StartBattle resets the engine, makes the disabled prefab root and adds the managers an
 * enemy calls, with empty config assets. Prefab and EnemyPrefab build templates under that root,
 * and Spawn takes an instance from the pool and runs Init. The tests cover damage, death and its
 * spawns, a timed slow, path following and NormalCircal's wall.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Set by StartBattle and made inactive there, so templates parented to it do not run. Prefab
    /// needs StartBattle to have run first.
    /// </summary>
    static GameObject prefabs;

    // The managers of a battle that an enemy calls, with blank data.
    static void StartBattle()
    {
        // The reset comes first, so objects from earlier tests do not leak into this battle.
        Engine.Reset();
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<PoolManager>();
        managers.AddComponent<ConstManager>().enemyConstConfig = ScriptableObject.CreateInstance<EnemyConstConfig>();
        managers.AddComponent<LevelSpawnManager>();
        managers.AddComponent<LevelBuffManager>();
        managers.AddComponent<LevelDataManager>();
        managers.AddComponent<OpinionManager>().enabled = false;
        managers.AddComponent<DamageNumberManager>();
        managers.AddComponent<AudioManager>().audioData = ScriptableObject.CreateInstance<AudioData_SO>();
        VFXData_SO vfxData = ScriptableObject.CreateInstance<VFXData_SO>();
        GameObject vfx = Prefab("VFX", typeof(ParticleSystem));
        // Every slot of both arrays holds the same particle prefab, so whichever effect an enemy
        // picks, one exists.
        vfxData.enemyDeathVFXs = vfxData.enemyDamageVFXs = new[] { vfx, vfx, vfx, vfx, vfx };
        managers.AddComponent<VFXManager>().VFXData = vfxData;
    }

    static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject prefab = new GameObject(name);
        prefab.transform.SetParent(prefabs.transform);
        foreach (System.Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    static GameObject EnemyPrefab(string name, int baseMaxHealth, System.Type type = null)
    {
        // A type passed in must derive from Enemy, because the data is set through
        // GetComponent<Enemy> below.
        GameObject prefab = Prefab(name, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D), type ?? typeof(Enemy));
        EnemyData_SO data = ScriptableObject.CreateInstance<EnemyData_SO>();
        data.enemyBodyType = EnemyBodyType.Normal;
        data.baseMaxHealth = baseMaxHealth;
        data.maxSpeed = 5;
        data.acceleration = 50;
        data.rotateSpeed = 3600;
        prefab.GetComponent<Enemy>().enemyData = data;
        return prefab;
    }

    static Enemy Spawn(GameObject prefab, Vector3 position, List<TargetPosition> targetList, bool useInitAnime = false)
    {
        Enemy enemy = Singleton<PoolManager>.Instance.GetObject(prefab).GetComponent<Enemy>();
        // With the 2 passed here, an EnemyPrefab of base 10 starts at 20 health in these tests.
        enemy.Init(position, 2, targetList, 0, false, useInitAnime);
        return enemy;
    }

    [Fact]
    public void DamageKillsTheEnemyThatCountsTheKillSpawnsItsChildrenAndGoesBackToThePool()
    {
        StartBattle();
        GameObject prefab = EnemyPrefab("Quadrangle", 10);
        prefab.GetComponent<Enemy>().enemyData.initOnDeath.Add(new InitOnDeath { initPrefab = EnemyPrefab("Triangle", 1), iniNumber = 2 });
        Singleton<ConstManager>.Instance.enemyConstConfig.scaleDuration = 0.1f;
        Enemy enemy = Spawn(prefab, Vector3.zero, new List<TargetPosition>(), true);

        // With scaleDuration 0.1, this hit lands during the init animation and is not applied, so
        // health stays at 20.
        enemy.GainHp(-5);
        Assert.Equal(20, enemy.Health);
        Engine.Run(0.2f);
        // After 0.2 s the animation is over, and the same hit counts: 20 to 15.
        enemy.GainHp(-5);
        Assert.Equal(15, enemy.Health);
        // A 15 hit takes 15 health to exactly 0, which is enough to kill.
        enemy.GainHp(-15);

        Assert.Equal(EnemyState.Death, enemy.EnemyState);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(1, Singleton<LevelDataManager>.Instance.EnemyKillCount);
        // iniNumber 2 gives two Triangles.
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<Enemy>(), e => e.name == "Triangle").Length);
    }

    [Fact]
    public void AStateSlowsTheEnemyUntilItsTimeRunsOut()
    {
        StartBattle();
        Enemy enemy = Spawn(EnemyPrefab("Square", 10), Vector3.zero, new List<TargetPosition>());
        EnemyStateData_SO slow = ScriptableObject.CreateInstance<EnemyStateData_SO>();
        slow.enemyStateName = "Slow";
        // This state has no repeated effect; its only effect is the speed rate.
        slow.effectCoolDown = -1;
        slow.speedMulRate = 0.5f;

        enemy.AddState(slow, 1);
        Assert.True(enemy.HasState("Slow"));
        Assert.Equal(0.5f, enemy.SpeedMulRate);

        // A one-second state has run out after 1.1 s, and the rate is back at 1.
        Engine.Run(1.1f);
        Assert.False(enemy.HasState("Slow"));
        Assert.Equal(1f, enemy.SpeedMulRate);
    }

    [Fact]
    public void TheEnemyFollowsItsPathPointByPoint()
    {
        StartBattle();
        var targetList = new List<TargetPosition>();
        // The order of the list is the order of the walk: out to x 4, then back to the origin.
        foreach (Vector3 point in new[] { new Vector3(4, 0, 0), Vector3.zero })
        {
            TargetPosition target = new GameObject("Target").AddComponent<TargetPosition>();
            target.transform.position = point;
            targetList.Add(target);
        }
        Enemy enemy = Spawn(EnemyPrefab("Square", 10), Vector3.zero, targetList);

        float farthest = 0;
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            farthest = Mathf.Max(farthest, enemy.transform.position.x);
        }

        // 150 steps are enough to pass x 3.5 and come back within 1 of the start.
        Assert.True(farthest > 3.5f);
        Assert.True(Vector2.Distance(enemy.transform.position, Vector2.zero) < 1);
    }

    [Fact]
    public void TheWallFollowsItsCircleAndDiesWithIt()
    {
        StartBattle();
        GameObject prefab = EnemyPrefab("Circal", 10, typeof(NormalCircal));
        prefab.GetComponent<NormalCircal>().enemyWallPrefab = Prefab("Wall", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(EnemyWall));
        Enemy enemy = Spawn(prefab, new Vector3(1, 1, 0), new List<TargetPosition>());
        EnemyWall wall = Object.FindObjectOfType<EnemyWall>();

        // The wall of a circle with base 10 has 24 max health.
        Assert.Equal(24, wall.MaxHealth);
        enemy.transform.position = new Vector3(2, 2, 0);
        Engine.Step();
        // One step moves the wall onto the circle's new position.
        Assert.Equal(new Vector3(2, 2, 0), wall.transform.position);

        enemy.GainHp(-20);
        Assert.False(wall.gameObject.activeSelf);
        // The circle's death takes its wall down with it, yet only one kill is counted.
        Assert.Equal(1, Singleton<LevelDataManager>.Instance.EnemyKillCount);
    }
}
