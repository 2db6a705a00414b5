/*
 * Each Attack plays an explosion sized to AttackRange and gives every Tower on the attack layer in
 * range two level-picked states; Awake sets attackCooldown to a third of AttackTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThermalTower : Tower
{
    public List<TowerStateData_SO> towerStateData;
    public List<TowerStateData_SO> towerWeatherStateData;

    protected override void Awake()
    {
        base.Awake();
        attackCooldown = AttackTime / 3;
    }

    public override IEnumerator Attack()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.thermalTowerExplose,
            transform.position,
            AttackRange);
        var colliders = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);

        foreach (var collider in colliders)
        {
            // Level 1 reads index 0, so both lists need Level entries; states last AttackTime + 1,
            // e.g. 7 for 6.
            int level = Level - 1;
            collider.GetComponent<Tower>().AddState(towerStateData[level],AttackTime+1);
            collider.GetComponent<Tower>().AddState(towerWeatherStateData[level],AttackTime+1);
        }
        
        AttackAnime();
        yield return null;
    }
}
