/*
 * Regenerates once a second from HealthRecover like Wall. At Repack2 level 4 it caps the health
 * lost from any single GainHp call at 50.
 */
using UnityEngine;

public class WallEX : Tower
{
    float timeCount = 1;
    bool upgrade3B;

    protected override void Update()
    {
        timeCount -= Time.deltaTime;
        if (timeCount <= 0)
        {
            timeCount += 1;
            int hpValue = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);

            if (hpValue != 0)
            {
                GainHp(hpValue, TowerDamageType.SelfDamage);
            }
        }
        base.Update();
    }

    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        // For example, a value of -120 becomes -50. Heals and smaller losses pass unchanged.
        if (upgrade3B == true)
            value = Mathf.Max(value, -50);
        base.GainHp(value, damageType, enemy);
    }

    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack2)
            if (level == 4)
            {
                upgrade3B = true;
            }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack2)
        {
            if (level == 4)
                upgrade3B = false;
        }
    }
}
