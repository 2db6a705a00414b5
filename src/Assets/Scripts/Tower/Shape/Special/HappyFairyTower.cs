/*
 * Support tower that, on each attack, resets AttackCooldown to 0 for towers in range. It skips
 * other HappyFairyTowers, itself, and any tower that produces money or rock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HappyFairyTower : Tower
{
    public TowerStateData_SO towerStateData;
    protected override void Awake()
    {
        base.Awake();
        // The first cooldown is a third of AttackTime.
        attackCooldown = AttackTime / 3;
    }
    public override IEnumerator Attack()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.thermalTowerExplose, transform.position, AttackRange);
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        for (int i = 0; i < cols.Length; i++)
        {
            Tower tempTower = cols[i].gameObject.GetComponent<Tower>();
            if (tempTower.TowerData.towerName == "HappyFairyTower") continue;
            if (tempTower == null || tempTower == this) continue;

            // A nonzero MoneyProduction or RockProduction marks a tower as a producer, which is
            // excluded.
            if (tempTower.GetSpecialElementValue(SpecialElementType.MoneyProduction) != 0 || tempTower.GetSpecialElementValue(SpecialElementType.RockProduction) != 0) continue;
            tempTower.AttackCooldown = 0;
        }
        AttackAnime();
        yield return null;
    }
}
