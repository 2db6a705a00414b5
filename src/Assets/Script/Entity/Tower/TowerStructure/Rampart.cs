/*
 * A Tower whose GainHp replaces the amount with a flat -5 when its damage-type condition matches,
 * then hands it to the base Tower.
 */
using UnityEngine;

public class Rampart : Tower
{
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if(value<0&&damageType==TowerDamageType.EnemyBullet||damageType==TowerDamageType.EnemyExplose||damageType==TowerDamageType.Eletric)
        {
            value=-5;
        }
        base.GainHp(value, damageType, enemy);
    }
}
