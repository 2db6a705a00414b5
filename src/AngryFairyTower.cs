/*
 * Drives a tower that fires fans of pooled bullets at a locked target, which it reads back as a
 * Tower component. OnCoolDownState counts the cooldown down and, once it is spent, either keeps
 * the current target or hands off to SearchTarget. SearchTarget picks the nearest unhidden
 * collider on the attack layer and switches to Attack. Attack fires ComboCount volleys of
 * BulletNumber bullets spread around the target direction, each one through Shoot.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

// 愤怒的妖精塔
public class AngryFairyTower : Tower
{
    public override void OnBuild(bool nameText)
    {
        // 基类构建函数调用，不要动它
        base.OnBuild(nameText);
        // The tower is built with its collider off, so 2D overlap and raycast queries do not hit
        // it.
        collider2D.enabled = false;
    }

    // 冷却计时持续递减，过低时夹到 -AttackTime
    public override void OnCoolDownState()
    {
        attackCooldown -= Time.deltaTime;
        // Once the counter falls below -3×AttackTime it is raised back to -AttackTime; e.g. with
        // AttackTime 2, a counter of -6.1 becomes -2.
        if (attackCooldown < -AttackTime * 3)
        {
            attackCooldown = -AttackTime;
        }
        if (attackCooldown > 0)
        {
            return;
        }
        if (TowerData.needTarget)
        {
            // The current target is kept only if it still exists, lies within AttackRange plus a
            // 0.568 margin, the tower is not set to retarget after each attack, and the line to it
            // is not hidden; if any check fails, a fresh search follows.
            if (TargetExsit(lockTarget) && Vector2.Distance(lockTarget.position, transform.position) <= AttackRange + 0.568f && !TowerData.resetTargetAfterAttack && !CheckHide(transform.position, lockTarget.GetComponent<Tower>().transform.position))
                TowerActiveState = TowerActiveState.Attack;
            else
                TowerActiveState = TowerActiveState.SearchTarget;
        }
        else
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }

    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] circleArray = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer.value);
        // The best distance starts at AttackRange plus the margin, so any collider found in the
        // circle qualifies; because the test is <=, the last of several equally distant colliders
        // in the array wins.
        float distance = AttackRange + 0.568f;
        foreach (Collider2D col in circleArray)
        {
            if (!CheckHide(transform.position, col.transform.position))
            {
                float dis = Vector2.Distance(transform.position, col.transform.position);
                if (dis <= distance)
                {
                    distance = dis;
                    lockTarget = col.transform;
                }
            }
        }
        // If nothing visible was found, the state is left unchanged and the search repeats on a
        // later call.
        if (TargetExsit(lockTarget)) TowerActiveState = TowerActiveState.Attack;
    }

    public override IEnumerator Attack()
    {
        Vector2 direction = Vector2.zero;
        Tower tower = TowerData.needTarget ? lockTarget.GetComponent<Tower>() : null;

        if (TowerData.needTarget)
        {
            direction = ((Vector2)tower.transform.position - (Vector2)transform.position).normalized;
        }

        int combo = ComboCount;
        // The post-decrement runs the body exactly ComboCount times for positive counts, with
        // ComboTime between volleys.
        while (combo-- != 0)
        {
            for (int i = 0; i < BulletNumber; i++)
            {
                int half = BulletNumber / 2;
                // Odd counts put one bullet on the aim line: 3 bullets at 10° fire at -10°, 0° and
                // 10°. Even counts shift by half a step, so 4 bullets fire at -15°, -5°, 5° and
                // 15°.
                if (BulletNumber % 2 == 1)
                {
                    Shoot(TowerData.bulletPrefab, Quaternion.AngleAxis(BulletIntervalAngle * (i - half), Vector3.forward) * direction);
                }
                else
                {
                    Shoot(TowerData.bulletPrefab, Quaternion.AngleAxis(BulletIntervalAngle * (i - half) + BulletIntervalAngle / 2f, Vector3.forward) * direction);
                }
            }
            AttackAnime();
            yield return new WaitForSeconds(ComboTime);
        }
    }

    public override void Shoot(GameObject bulletObject, Vector2 dir)
    {
        GameObject bullet = PoolManager.Instance.GetObject(bulletObject);

        // Velocity is the normalised direction times BulletSpeed, and damage is AttackPower
        // truncated to an int.
        bullet.GetComponent<Bullet>().Init(null, transform.position, dir.normalized * BulletSpeed, (int)AttackPower, 0, 0, 10, null, 0f);
    }
}
