/*
 * A tower that locks onto the nearest visible enemy at least minRange away and fires ComboCount
 * salvos of BulletNumber bullets each, ComboTime apart. Each salvo aims at an enemy picked at
 * random near the locked target, and scatters its bullets at random offsets around that enemy's
 * predicted position. BulletIntervalAngle serves as a spread value: it sets both the radius of the
 * candidate circle and the size of the scatter. The level-4 Repack2 upgrade widens the dead zone
 * by 2.5 units, and OnDegrade removes it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MegaCastTower : Tower
{
    public float minRange;
    public override IEnumerator Attack()
    {
        // The candidates are gathered once per attack, in a circle around the locked target with
        // radius BulletIntervalAngle / 10 + 2. For example, 30 gives 5 units.
        Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(lockTarget.transform.position, BulletIntervalAngle / 10 + 2, TowerData.attackLayer);
        int comboCount = ComboCount;
        while (comboCount != 0)
        {
            Enemy targetEnemy =  collider2Ds[Random.Range(0, collider2Ds.Length)].GetComponent<Enemy>();
            for (int i = 0; i < BulletNumber; i++)
            {
                float angle = Random.Range(0f, 360f);
                // Each offset is a random direction times a random length of up to
                // BulletIntervalAngle / 15. With a value of 30 that is up to 2 units.
                Vector2 shake = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Random.Range(0, 1f) * BulletIntervalAngle / 15;
                // The flight time used for the prediction comes from the distance to the locked
                // target, not to the chosen enemy.
                Vector2 dir = targetEnemy.GetComponent<Enemy>().GetPredictedPosition(
                    Vector2.Distance(transform.position, lockTarget.position) / BulletSpeed)
                    - (Vector2)transform.position + shake;
                dir = dir.normalized;
                Bullet bullet = Singleton<PoolManager>.Instance.GetObject(TowerData.bulletPrefab).GetComponent<Bullet>();
                // The argument after BounceTimes is the travel time to the scattered aim point,
                // that is, its distance divided by BulletSpeed.
                bullet.Init(this, transform.position, dir * BulletSpeed, (int)AttackPower, PenetrationTimes, BounceTimes,
                    Vector2.Distance(transform.position, targetEnemy.GetComponent<Enemy>().GetPredictedPosition(
                    Vector2.Distance(transform.position, lockTarget.position) / BulletSpeed) + shake) / BulletSpeed,
                    enemyState, stateTime);
            }
            AttackAnime();
            comboCount--;
            yield return new WaitForSeconds(ComboTime);
        }
    }
    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // Starting just beyond AttackRange lets any enemy found in the overlap qualify. Because
        // the test is <=, a later enemy at an equal distance replaces an earlier one.
        float nearestDistance = AttackRange + 0.568f;
        for (int i = 0; i < results.Length; i++)
        {
            Collider2D result = results[i];
            if (!CheckHide(transform.position, result.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, result.transform.position) / BulletSpeed)))
            {
                float distance = Vector2.Distance(transform.position, result.transform.position);
                // Enemies closer than minRange are skipped, which leaves a dead zone around the
                // tower.
                if (distance <= nearestDistance&&distance >= minRange)
                {
                    nearestDistance = distance;
                    lockTarget = result.transform;
                }
            }
        }
        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }
    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        base.OnUpgrade(level, repack);
        if (level == 4 && repack == TowerRepackType.Repack2)
        {
            minRange += 2.5f;
        }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        base.OnDegrade(level, repack);
        if (level == 4 && repack == TowerRepackType.Repack2)
        {
            minRange -= 2.5f;
        }
    }
}
