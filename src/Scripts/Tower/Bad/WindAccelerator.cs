/*
 * Each attack is an area pulse that adds states to every tower within AttackRange on the attack
 * layer. Awake sets the attack cooldown to a third of AttackTime. States last AttackTime + 1, so
 * consecutive pulses overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindAccelerator : Tower
{
    public List<TowerStateData_SO> towerStateData;
    public List<TowerStateData_SO> towerWeatherStateData;

    protected override void Awake()
    {
        base.Awake();
        this.attackCooldown = AttackTime / 3;
    }

    public override IEnumerator Attack()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.thermalTowerExplose, transform.position, AttackRange);

        foreach (Collider2D collider in Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer))
        {
            // Level 1 maps to index 0, so both lists are indexed by level.
            int index = Level - 1;
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Windy))
            {
                collider.GetComponent<Tower>().AddState(towerWeatherStateData[index], AttackTime + 1);
            }
            else
            {
                // The wind state's tier is the lower of the tower level and the Windy buff's
                // peeked value: Level 3 (index 2) with a peek of 1 uses towerStateData[1].
                int windyIndex = Mathf.Min(index, (int)Singleton<LevelBuffEventManager>.Instance.BuffTypeDict[BuffType.Windy].Peek());
                collider.GetComponent<Tower>().AddState(towerStateData[windyIndex], AttackTime + 1);
                collider.GetComponent<Tower>().AddState(towerWeatherStateData[index], AttackTime + 1);
            }
        }
        AttackAnime();
        // The whole pulse happens in one frame.
        yield return null;
    }

}
