/*
 * A tower whose AttackPower gains a flat 20 after the Repack2 level 4 upgrade. The bonus applies
 * only while no other tower with the same name sits in the square of radius 1 around it. OnUpgrade
 * and OnDegrade switch that upgrade on and off.
 */
using UnityEngine;

public class Crossbow : Tower
{
    private bool upgrade3B = false;
    public override float AttackPower
    {
        get
        {
            float attackPowerAddBoost = 0;
            if (upgrade3B)
            {
                // Neighbours are looked up on every read of AttackPower, so the bonus follows
                // placement changes at once.
                var neighbours = Singleton<MapTowerManager>.Instance.GetTowersBySquare(transform.position, 1);
                attackPowerAddBoost = 20;
                foreach (var tower in neighbours)
                {
                    if (tower.TowerData.towerName == TowerData.towerName && tower != this)
                    {
                        attackPowerAddBoost = 0;
                        break;
                    }
                }
            }
            // The bonus is added before the multiplier. With base 30, increase 10 and rate 1.5,
            // the result is 90 when alone and 60 with a same-named tower nearby.
            return (TowerData.attackPower + attackPowerEncrease + attackPowerAddBoost) * AttackPowerMulRate;
        }
    }
    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack2 && level == 4)
        {
            upgrade3B = true;
        }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack2 && level == 4)
        {
            upgrade3B = false;
        }
    }
}
