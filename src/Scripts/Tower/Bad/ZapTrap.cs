/*
 * Targets the visible enemy with the highest health and spends AttackPower as a damage pool. The
 * main target draws first, and any leftover chains to enemies within 5.5 units of it. Each attack
 * then costs the trap its own health, less under storm weather states, and GainHp ignores incoming
 * electric damage.
 */
using System.Collections;
using UnityEngine;

public class ZapTrap : Tower
{
    public override IEnumerator Attack()
    {
        Enemy enemy = lockTarget.GetComponent<Enemy>();
        AttackAnime();
        Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, transform.position, enemy.transform.position,0, 0.3f, 0.05f, 0.3f);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.bulletDamageThunder, enemy.transform.position, Vector2.right);

        int resultDamage = (int)AttackPower;
        // The main target takes its health clamped to 25–600, limited by the pool. With a pool of
        // 300, an enemy at 80 takes 80, leaving 220. An enemy at 10 still draws 25.
        int targetDamage = Mathf.Min(Mathf.Clamp(enemy.Health, 25, 600), resultDamage);
        enemy.GainHp(-targetDamage,true,true);
        resultDamage -= targetDamage;

        if (resultDamage > 0)
        {
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(enemy.transform.position, 5.5f, TowerData.attackLayer))
            {
                Enemy nearbyEnemy = collider.GetComponent<Enemy>();
                if (nearbyEnemy == enemy)
                    continue;
                // Each nearby enemy draws its health clamped to 20–100: one at 150 takes 100 and
                // one at 5 takes 20. The chain stops when the pool is empty.
                int nearbyDamage = Mathf.Min(Mathf.Clamp(nearbyEnemy.Health, 20, 100), resultDamage);
                nearbyEnemy.GainHp(-nearbyDamage, true, true);
                resultDamage -= nearbyDamage;

                // The line is drawn from each chained enemy back to the main target.
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, collider.transform.position, enemy.transform.position,0, 0.3f, 0.05f, 0.3f);
                if (resultDamage <= 0)
                    break;
            }
        }

        // Later checks override earlier ones: storm Lv1 or Lv2 costs 25 and Lv3 or Lv4 costs 20.
        int subHealth = 50;
        if (HasState("Tower_Weather_Storm_Lv1"))
        {
            subHealth = 25;
        }
        if (HasState("Tower_Weather_Storm_Lv2"))
        {
            subHealth = 25;
        }
        if (HasState("Tower_Weather_Storm_Lv3"))
        {
            subHealth = 20;
        }
        if (HasState("Tower_Weather_Storm_Lv4"))
        {
            subHealth = 20;
        }
        GainHp(-subHealth, TowerDamageType.SelfDamage);
        yield return null;
    }

    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] colliderlist = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // Starting at 0 with a strict > means enemies at zero health are never picked, and the
        // first of equal-health enemies wins.
        float maxHealth = 0;

        foreach (Collider2D collider in colliderlist)
        {
            if (CheckHide(transform.position, collider.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, collider.transform.position) / BulletSpeed)))
                continue;
            if (collider.GetComponent<Enemy>().Health > maxHealth)
            {
                maxHealth = collider.GetComponent<Enemy>().Health;
                lockTarget = collider.transform;
            }
        }

        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }

    }

    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        // Only negative electric values are zeroed, so electric heals still pass through.
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        base.GainHp(value, damageType, enemy);
    }

}
