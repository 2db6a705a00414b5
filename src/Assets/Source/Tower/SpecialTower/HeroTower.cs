/*
 * A single-target tower that locks onto the visible enemy with the most health and hits it several
 * times per attack. A combo bonus adds extra hits, and it grows with each attack while the same
 * target stays alive. Update clears the bonus when the locked target is lost, and SearchTarget
 * clears it on every new search. The level-4 upgrades change the bonus: Repack1 makes it grow
 * twice as fast with a higher cap, and Repack2 starts every attack with a full bonus. OnDegrade
 * undoes both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroTower : Tower
{
    
    int comboBounsCount = 0;
    protected override void Update()
    {
        if (!TargetExsit(lockTarget))
        {
            lockTarget = null;
            comboBounsCount = 0;
        }
        base.Update();
    }
    bool doubleEncrease = false;
    bool noCharge = false;
    public override IEnumerator Attack()
    {
        if (noCharge)
        {
            comboBounsCount = 10;
        }
        // cnt is read before the bonus grows, so the growth only adds hits from the next attack.
        // Example: ComboCount 3 with bonus 0 gives 3 hits now and sets the bonus to 1. The cap
        // keeps ComboCount plus bonus at 10 at most, or 20 with doubleEncrease.
        int cnt = ComboCount + comboBounsCount;
        int maxBonus = doubleEncrease ? 20 : 10;
        comboBounsCount += 1;
        if (doubleEncrease)
            comboBounsCount += 1;
        if(comboBounsCount + ComboCount > maxBonus)
        {
            comboBounsCount = maxBonus - ComboCount;
        }
        while (cnt > 0)
        {
            Enemy enemy = lockTarget.GetComponent<Enemy>();
            enemy.GainHp(-(int)AttackPower, true, false);
            AttackAnime();
            Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
            yield return new WaitForSeconds(ComboTime);
            cnt--;
            // If the target dies or leaves mid-combo, the remaining hits are dropped.
            if (!TargetExsit(lockTarget))
                yield break;
        }
    }

    public override void SearchTarget()
    {
        lockTarget = null;
        comboBounsCount = 0;
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        float maxValue = 0;
        for (int i = 0; i < results.Length; i++)
        {
            Collider2D result = results[i];
            // Only enemies whose predicted position at bullet arrival is not hidden count, and the
            // one with the highest Health wins. maxValue starts at 0, so an enemy with 0 health is
            // never picked.
            if (!CheckHide(transform.position, result.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, result.transform.position) / BulletSpeed)) && result.GetComponent<Enemy>().Health > maxValue)
            {
                maxValue = result.GetComponent<Enemy>().Health;
                lockTarget = result.transform;
            }
        }
        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }
    public override void OnUpgrade(int level,TowerRepackType repack)
    {
        base.OnUpgrade(level,repack);
        if(level == 4 && repack == TowerRepackType.Repack1)
        {
            doubleEncrease = true;
        }
        if (level == 4 && repack == TowerRepackType.Repack2)
        {
            noCharge = true;
        }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        base.OnDegrade(level, repack);
        if (level == 4 && repack == TowerRepackType.Repack1)
        {
            doubleEncrease = false;
        }
        if (level == 4 && repack == TowerRepackType.Repack2)
        {
            noCharge = false;
        }
    }
}
