/*
 * Pulses towerStateData onto every collider on the tower attack layer within AttackRange. Each
 * application lasts one second longer than AttackTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DamageAmplifier : Tower
{
    public TowerStateData_SO towerStateData;
    protected override void Awake()
    {
        base.Awake();
        // The first cooldown is set to a third of AttackTime rather than the full value.
        attackCooldown = AttackTime / 3f;
    }
    public override IEnumerator Attack()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.thermalTowerExplose, base.transform.position, AttackRange);
        Collider2D[] towers = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, TowerData.attackLayer);
        foreach (Collider2D collider2D in towers)
        {
            collider2D.GetComponent<Tower>().AddState(towerStateData, AttackTime + 1f);
        }
        AttackAnime();
        yield return null;
    }
}
