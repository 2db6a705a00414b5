/*
 * Wall that strikes back and regenerates: a body hit from a known enemy costs that enemy
 * AttackPower, and each second the wall heals by its HealthRecover value.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 打人荆棘
/// </summary>
public class BarbedWall : Tower
{
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        // The counter-hit lands before the wall takes its own damage, and only when the attacker
        // is known.
        if(damageType == TowerDamageType.EnemyBody && enemy!= null)
        {
            enemy.GainHp(-(int)AttackPower, true);
        }

        base.GainHp(value, damageType, enemy);
    }


    private float timeCount = 1f;
    protected override void Update()
    {
        timeCount -= Time.deltaTime;
        if(timeCount <= 0f)
        {
            // Adding one second keeps the leftover frame time, so healing averages once per
            // second.
            timeCount += 1f;
            int healAmounnt = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
            if(healAmounnt != 0)
            {
                GainHp(healAmounnt, TowerDamageType.Heal);
            }
        }

        base.Update();
    }
}
