/*
 * A bomb tower that loses autoHealthDecrease health every second, 50 by default, until it dies. On
 * death it explodes over its radius and deals fixed damage by enemy body type: 0 to Small, 40 to
 * Normal, 500 to Large, 3000 to Boss and 20000 to Truth. AttackPower is not used.
 */
using UnityEngine;

public class PowerBomb : Tower
{
    protected override void Update()
    {
        this.timer -= Time.deltaTime;
        if (this.timer < 0f)
        {
            this.GainHp(-this.autoHealthDecrease, TowerDamageType.SelfDamage, null);
            // Adding 1 keeps the one-second drain steady across frame overshoot.
            this.timer += 1f;
        }
        base.Update();
    }


    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse, base.transform.position, this.GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
        foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(base.transform.position, this.GetSpecialElementValue(SpecialElementType.ExplotionRadio), this.TowerData.attackLayer))
        {
            // Enemies carrying an EnemyWall component are skipped by every branch. Small enemies
            // get a zero-damage call, which still goes through Enemy.GainHp.
            if (collider2D.GetComponent<EnemyWall>() == null && collider2D.GetComponent<Enemy>().enemyData.enemyBodyType == EnemyBodyType.Small)
            {
                collider2D.GetComponent<Enemy>().GainHp(0, false, false);
            }
            if (collider2D.GetComponent<EnemyWall>() == null && collider2D.GetComponent<Enemy>().enemyData.enemyBodyType == EnemyBodyType.Normal)
            {
                collider2D.GetComponent<Enemy>().GainHp(-40, false, false);
            }
            if (collider2D.GetComponent<EnemyWall>() == null && collider2D.GetComponent<Enemy>().enemyData.enemyBodyType == EnemyBodyType.Large)
            {
                collider2D.GetComponent<Enemy>().GainHp(-500, false, false);
            }
            if (collider2D.GetComponent<EnemyWall>() == null && collider2D.GetComponent<Enemy>().enemyData.enemyBodyType == EnemyBodyType.Boss)
            {
                collider2D.GetComponent<Enemy>().GainHp(-3000, false, false);
            }
            if (collider2D.GetComponent<EnemyWall>() == null && collider2D.GetComponent<Enemy>().enemyData.enemyBodyType == EnemyBodyType.Truth)
            {
                collider2D.GetComponent<Enemy>().GainHp(-20000, false, false);
            }
        }
        // The base death runs after the explosion.
        base.OnEnterDeath();
    }
    public int autoHealthDecrease = 50;
    private float timer = 1f;
}
