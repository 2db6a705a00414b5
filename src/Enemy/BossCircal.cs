/*
 * Boss that on Init takes one EnemyWall per prefab from the pool and gives each a share of the
 * boss's MaxHealth. It keeps an index-aligned flag list of which walls are alive. Walls report
 * their death and their collisions back through callbacks, and wall contacts make the boss bounce
 * and hurt towers. When the boss dies, the walls still alive die with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossCircal : Enemy
{
    private List<EnemyWall> enemyWalls = new List<EnemyWall>();
    /// <summary>
    /// Parallel to enemyWalls by index: true until that wall reports its death through
    /// DeathCallBack.
    /// </summary>
    private List<bool> wallExsit = new List<bool>();
    public List<GameObject> enemyWallPrefabs;
    public List<float> enemyWallHpRate;
    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList,
        int currentCount, bool useInitSpeed = false,bool useInitAnime=false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, false);
        enemyWalls.Clear();
        wallExsit.Clear();
        for (int i=0;i< enemyWallPrefabs.Count;i++)
        {
            // enemyWallHpRate is read at the same index, so it needs at least as many entries as
            // enemyWallPrefabs. Example: MaxHealth 1000 and rate 0.25 give a 250 HP wall; the int
            // cast drops fractions.
            enemyWalls.Add(Singleton<PoolManager>.Instance.GetObject(enemyWallPrefabs[i]).GetComponent<EnemyWall>());
            wallExsit.Add(true);
            enemyWalls[enemyWalls.Count-1].InitWall(transform.position, (int)(MaxHealth*enemyWallHpRate[i]),
                enemyData.enemyBodyType - 1,transform, DeathCallBack,ColliderCallBack);
        }
    }

    public override void OnDeath(bool initKids,bool useVFX)
    {
        base.OnDeath(initKids,useVFX);
        // Only walls that have not reported death are killed, so no wall gets a second OnDeath.
        for (int i = 0; i < enemyWalls.Count; i++)
        {
            if (wallExsit[i])
            {
                enemyWalls[i].OnDeath(initKids,useVFX);
            }
        }
    }

    public void DeathCallBack(EnemyWall enemyWall)
    {
        for (int i = 0; i < enemyWalls.Count; i++)
        {
            if (enemyWall == enemyWalls[i])
            {
                wallExsit[i] = false;
            }
        }
    }

    public void ColliderCallBack(EnemyWall enemyWall, Collision2D collision)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        // Any wall contact bounces the boss. Damage to a tower also waits for attackCooldown,
        // which restarts at attackTime after each hit and is credited to the wall.
        OnBounce(collision);
        if (collision.gameObject.layer == towerLayer)
        {
            if (attackCooldown > 0)
            {
                return;
            }

            collision.gameObject.GetComponent<Tower>().GainHp(-enemyData.attackPower, TowerDamageType.EnemyBody,enemyWall);
            attackCooldown = enemyData.attackTime;
        }
    }

    public override void GetNextPos()//此时是能navigate到以圆圈为起点的下一个target
    {
        // At the last target the current target position is kept.
        if (currentCount + 1 == targetList.Count)
        {
            return;
        }

        currentCount++;
        var angle = Random.Range(0f, 360f);
        // The next point lies up to 30% of the target's radio from its center, in a random
        // direction.
        var distanced = targetList[currentCount].radio * Random.Range(0f, 0.3f);
        targetPosition = targetList[currentCount].transform.position + new Vector3(distanced * Mathf.Cos(angle),
            distanced * Mathf.Sin(angle), 0);
    }

    protected override void OnBounce(Collision2D collision)
    {
        initSpeed = false;
        CheckPathPoint(true);
    }
}
