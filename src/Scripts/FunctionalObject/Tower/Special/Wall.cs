/*
 * Regenerates health once a second from its HealthRecover special element value. At Repack2 level
 * 4 it gains a revive charge that cancels one death. ReviveTower re-arms the charge while that
 * upgrade is held.
 */
using UnityEngine;

public class Wall : Tower
{
    float timeCount = 1f;
    bool upgrade3B;
    bool firstUpgrade3B = true;
    bool reviveCD;

    protected override void Update()
    {
        // Adding 1 back keeps the overshoot so the ticks stay on a one-second grid. The value is
        // truncated to an int, and zero skips the call.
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


    public override void OnEnterDeath()
    {
        // Consuming the charge cancels the death: the tower returns to Cooldown, heals 600 and is
        // invincible for 3 s.
        if (reviveCD)
        {
            reviveCD = false;
            TowerActiveState = TowerActiveState.Cooldown;
            GainHp(600, TowerDamageType.Heal);
            InvincibleTime = 3f;
            return;
        }
        base.OnEnterDeath();
    }

    public override void ReviveTower()
    {
        base.ReviveTower();
        if (upgrade3B)
            reviveCD = true;
    }
    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack2)
            if (level == 4)
            {
                upgrade3B = true;
                // firstUpgrade3B makes only the first time reaching this level grant a charge.
                // After a degrade and re-upgrade, only ReviveTower re-arms it.
                if (firstUpgrade3B)
                {
                    reviveCD = true;
                    firstUpgrade3B = false;
                }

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
