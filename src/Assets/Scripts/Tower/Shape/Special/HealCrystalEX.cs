/*
 * Area healer that regenerates HealthRecover each second and, on every attack, heals each tower in
 * range by HealPower, shown with an explosion effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class HealCrystalEX : Tower
{
    float timeCount = 1;
    protected override void Awake()
    {
        base.Awake();
        // Starts the cooldown at a third of AttackTime.
        attackCooldown = AttackTime / 3;
    }
    protected override void Update()
    {
        timeCount -= Time.deltaTime;
        if (timeCount <= 0)
        {
            // Adding 1 rather than resetting carries leftover time into the next second.
            timeCount++;
            int hp = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
            if (hp != 0)
            {
                GainHp(hp, TowerDamageType.SelfDamage);
            }
        }
        base.Update();
    }
    public override IEnumerator Attack()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.thermalTowerExplose, transform.position, AttackRange);
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
        }
        AttackAnime();
        yield return null;
    }
}
