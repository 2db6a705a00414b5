/*
 * Arrow tower whose attack interval grows because of its neighbours. After the Repack2 level-4
 * upgrade, each other tower of the same name in its square adds 0.2 seconds, counting at most
 * three neighbours.
 */
using UnityEngine;

/// <summary>
/// 箭塔
/// </summary>
public class BakaArrowTower : Tower
{

    /// <summary>
    /// 3升级B是否开启
    /// </summary>
    private bool upgrade3B = false;

    /// <summary>
    /// 攻击速度
    /// </summary>
    public override float AttackTime
    {
        get
        {
            float rateDecrease = 0f;
            if (upgrade3B)
            {
                int sameCount = 0;
                var towers = MapTowerManager.Instance.GetTowersBySquare(transform.position);
                foreach (var t in towers)
                {
                    if (t.TowerData.towerName == TowerData.towerName && t != this)
                    {
                        sameCount++;
                        rateDecrease += 0.2f;
                        if (sameCount >= 3) break;
                    }
                }
            }
            // E.g. attackTime 1, no decrease and three or more neighbours give (1 + 0.6) ×
            // AttackTimeMulRate.
            return (TowerData.attackTime - attackTimeDecrease + rateDecrease) * AttackTimeMulRate;
        }
    }


    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        // The flag is set at the Repack2 level-4 upgrade and cleared by the matching degrade.
        if(repack == TowerRepackType.Repack2 && level == 4)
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
