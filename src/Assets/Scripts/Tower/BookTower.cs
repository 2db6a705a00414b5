/*
 * A tower that rolls one of six random effects against its target on each combo step of an attack:
 * a fast pooled bullet, a normal bullet, a status plus a direct hit, a fivefold thunder hit, a
 * money payout or a rock payout. Update adds HealthRecover health once per second and then runs
 * the base tower loop. SearchTarget picks a random enemy in range and switches to the attack
 * state. Attack then aims once and runs ComboCount steps, with ComboTime between them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BookTower : Tower
{
    /// <summary>
    /// Prefabs for the fast bullets fired by Shoot2. One is picked at random per roll.
    /// </summary>
    public List<GameObject> bulletList = new();
    /// <summary>
    /// Prefabs for the bullets fired through the base Shoot. One is picked at random per roll.
    /// </summary>
    public List<GameObject> bulletList2 = new();
    /// <summary>
    /// Enemy states. One of them is applied at random, for 5 seconds, on the status roll.
    /// </summary>
    public List<EnemyStateData_SO> stateList = new();

    private float timeCount = 1;
    protected override void Update()
    {
        // The timer adds 1 instead of resetting, so the leftover fraction is kept and ticks
        // average one per second. For example, if a frame leaves the timer at -0.2, the next tick
        // comes 0.8 s later.
        timeCount -= Time.deltaTime;
        if (timeCount <= 0)
        {
            timeCount += 1;
            int healthRecover = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
            if (healthRecover != 0)
            {
                GainHp(healthRecover);
            }
        }
        base.Update();
    }

    public override IEnumerator Attack()
    {
        // The aim is computed once, before the combo loop, so every step fires along the same lead
        // direction. When needTarget is false, the direction stays zero.
        Vector2 dir = Vector2.zero;
        var enemy = lockTarget.GetComponent<Enemy>();
        if (TowerData.needTarget)
            dir = (enemy.GetPredictedPosition(Vector2.Distance(transform.position, lockTarget.position) / BulletSpeed) - (Vector2)transform.position).normalized;

        int comboCount = ComboCount;
        while (comboCount != 0)
        {
            // Random.Range(0f, 1f) can return both ends. The cumulative cut-offs give 24% each to
            // the four combat effects, 3% to money and the remaining ~1% to rock.
            float rand = Random.Range(0f, 1f);
            if (rand <= 0.24f)
            {
                Shoot2(bulletList[Random.Range(0, bulletList.Count)], Quaternion.AngleAxis(BulletIntervalAngle, Vector3.forward) * dir);
            }
            else if (rand <= 0.48f)
            {
                Shoot(bulletList2[Random.Range(0, bulletList2.Count)], Quaternion.AngleAxis(BulletIntervalAngle, Vector3.forward) * dir);
            }
            else if (rand <= 0.72f)
            {
                enemy.AddState(stateList[Random.Range(0, stateList.Count)], 5);
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX, transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
                // Damage is dealt as negative health to the enemy captured before the loop. That
                // enemy keeps taking the hits even if lockTarget changes during the combo.
                enemy.GainHp(-(int)AttackPower, true);
            }
            else if (rand <= 0.96f)
            {
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
                Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.bulletDamageThunder, enemy.transform.position, Vector2.right);
                // Thunder deals five times AttackPower. For example, AttackPower 12 gives -60.
                enemy.GainHp(-(int)AttackPower*5,true,true);
            }
            else if (rand <= 0.99f)
            {
                int money = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
                Singleton<LevelDataManager>.Instance.GainMoney(money);
                Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(transform.position, money);
            }
            else
            {
                int rock = (int)GetSpecialElementValue(SpecialElementType.RockProduction);
                Singleton<LevelDataManager>.Instance.GainRock(rock);

                Singleton<DamageNumberManager>.Instance.CreateRockProduceNumber(transform.position, rock);
            }
            AttackAnime();
            comboCount--;
            yield return new WaitForSeconds(ComboTime);
        }
    }

    public override void SearchTarget()
    {
        // Instead of choosing the nearest enemy, one collider in range is chosen uniformly at
        // random. If there is none, lockTarget stays null and the state is left as it was.
        lockTarget = null;
        var colliders = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        if (colliders.Length > 0)
            lockTarget = colliders[Random.Range(0, colliders.Length)].transform;

        if (TargetExsit(lockTarget))
            TowerActiveState = TowerActiveState.Attack;
    }

    public virtual void Shoot2(GameObject bulletObject, Vector2 dir)
    {
        // Takes a pooled instance and launches it at five times BulletSpeed. predictTime is the
        // travel time to the enemy's predicted position at plain BulletSpeed. It stays 0 when no
        // target is required or the target is gone.
        GameObject bullet = Singleton<PoolManager>.Instance.GetObject(bulletObject);
        float predictTime = 0f;
        if (TowerData.needTarget && TargetExsit(lockTarget))
            predictTime = Vector2.Distance(transform.position, lockTarget.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, lockTarget.position) / BulletSpeed)) / BulletSpeed;
        bullet.GetComponent<Bullet>().Init(
            this,
            transform.position,
            dir.normalized * BulletSpeed * 5,
            (int)AttackPower,
            PenetrationTimes,
            BounceTimes,
            predictTime,
            enemyState,
            stateTime
        );
    }
}
