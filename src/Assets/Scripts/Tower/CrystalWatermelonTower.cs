/*
 * A tower whose recorded total cost is set to 0 money and 100 rock after the base setup.
 */
using UnityEngine;
using DG.Tweening;

public class CrystalWatermelonTower : Tower
{

    protected override void Awake()
    {
        base.Awake();
        totalMoneylCost = 0;
        totalRocklCost = 100;
    }
}
