/*
 * Runs an arrow tower that pays 2 health as self-damage for each attack animation.
 */
using UnityEngine;

public class TemporaryArrowTower : Tower
{
    public override void AttackAnime()
    {
        GainHp(-2, TowerDamageType.SelfDamage);
        base.AttackAnime();
    }

}
