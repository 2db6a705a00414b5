/*
 * Support tower that, on each attack, gives every tower in range a weather state chosen by its own
 * level, and takes no harm from electric damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generator : Tower
{
    public List<TowerStateData_SO> towerWeatherStateData;
    protected override void Awake()
    {
        base.Awake();
        // Example: an AttackTime of 6 starts the cooldown at 2.
        attackCooldown = AttackTime / 3;
    }
    public override IEnumerator Attack()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.thermalTowerExplose, transform.position, AttackRange);
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        for (int i = 0; i < cols.Length; i++)
        {
            int level = Level - 1;
            // Level 1 uses the first entry, so the list needs at least as many entries as there
            // are levels; the state lasts AttackTime plus one second.
            cols[i].GetComponent<Tower>().AddState(towerWeatherStateData[level], AttackTime + 1);
        }
        AttackAnime();
        yield return null;
    }
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        // Negative electric gains become 0, while healing passes through.
        if (damageType == TowerDamageType.Eletric && value < 0) value = 0;
        base.GainHp(value, damageType, enemy);
    }
}
