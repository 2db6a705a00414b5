/*
 * Handles damage to the boss wall. Damage is ignored entirely while invincibleTime is positive.
 * Otherwise it spawns a hit effect sized to the wall's scale and plays the damage animation.
 * Healing skips these checks. Health is clamped to 0..MaxHealth, and reaching 0 kills the wall.
 */
using UnityEngine;

public class BossCircalWall : EnemyWall
{
    public override void GainHp(int value, bool canInit = true, bool byState = false)
    {
        if (value < 0)
        {
            if (invincibleTime > 0)
            {
                return;
            }

            Singleton<VFXManager>.Instance.InitEnemyDamageVFX(enemyWallBodyType, transform.position, Vector2.right,
                transform.localScale.x / 1.7f);
            DamageAnime(value);
        }

        Health = Mathf.Clamp(Health + value, 0, MaxHealth);
        if (Health <= 0)
        {
            OnDeath(canInit,true);
        }
    }
    
}
