/*
 * A lightning tower that strikes the nearest visible enemy and chains the leftover damage to other
 * enemies within 3.5 units of it. The main target takes only what it can absorb, but at least 15.
 * The rest flows out in portions of at most 120 per neighbour until it is spent. AttackPower
 * scales with the storm weather level, and the tower ignores electric damage to itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MegaTesla : Tower
{
    public override float AttackPower
    {
        get
        {
            // Later checks overwrite earlier ones, so the highest storm level sets the rate: 1.25,
            // 1.5, 1.75 or 2 for Lv1 to Lv4, and 1 otherwise. Example: attack power 40, an
            // increase of 10, Lv2 and a multiplier of 1 give 75.
            float weatherRate = 1;
            if (HasState("Tower_Weather_Storm_Lv1"))
            {
                weatherRate = 1.25f;
            }
            if (HasState("Tower_Weather_Storm_Lv2"))
            {
                weatherRate = 1.5f;
            }
            if (HasState("Tower_Weather_Storm_Lv3"))
            {
                weatherRate = 1.75f;
            }
            if (HasState("Tower_Weather_Storm_Lv4"))
            {
                weatherRate = 2f;
            }
            return (TowerData.attackPower + attackPowerEncrease) * weatherRate * AttackPowerMulRate;
        }
    }
    public override IEnumerator Attack()
    {
        Enemy enemy = lockTarget.GetComponent<Enemy>();
        AttackAnime();
        Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.bulletDamageThunder, enemy.transform.position, Vector2.right);
        int damage = (int)AttackPower;
        // The main target takes its health clamped between 15 and AttackPower. Example:
        // AttackPower 100 on a 40-health enemy deals 40 and leaves 60 to spread. On a 5-health
        // enemy it deals 15 and leaves 85.
        int towerDamage = Mathf.Min(Mathf.Clamp(enemy.Health, 15, (int)AttackPower), damage);
        enemy.GainHp(-towerDamage, true, true);
        damage -= towerDamage;
        float spreadFactor = 1; // 伤害溅射系数
        // A spreadFactor of 1 passes all the leftover damage on.
        int gainDamage = (int)(damage * spreadFactor);
        if (gainDamage > 0)
        {
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(enemy.transform.position, 3.5f, TowerData.attackLayer);
            for (int i = 0; i < collider2Ds.Length; i++)
            {
                Enemy nearbyEnemy = collider2Ds[i].GetComponent<Enemy>();
                // The struck target is also inside the circle, so it is skipped.
                if (nearbyEnemy == enemy)
                    continue;
                // Each neighbour takes its health clamped between 15 and 120, limited by what
                // damage remains. Example: with 85 left, neighbours with 30 and 200 health take
                // 30, then 55.
                int nearbyDamage = Mathf.Min(Mathf.Clamp(nearbyEnemy.Health, 15, 120), gainDamage);
                nearbyEnemy.GainHp(-nearbyDamage, true, true);
                gainDamage -= nearbyDamage;
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3,
                    collider2Ds[i].transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
                if (gainDamage <= 0)
                    break;
            }
        }
        yield return null;
    }
    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // The nearest enemy whose predicted position is not hidden gets locked.
        float minDistance = 9999;
        for (int i = 0; i < results.Length; i++)
        {
            Collider2D result = results[i];
            if (!CheckHide(transform.position, result.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, result.transform.position) / BulletSpeed)) && Vector2.Distance(result.GetComponent<Enemy>().transform.position, transform.position) < minDistance)
            {
                minDistance = Vector2.Distance(result.GetComponent<Enemy>().transform.position, transform.position);
                lockTarget = result.transform;
            }
        }
        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        base.GainHp(value, damageType, enemy);
    }
}
