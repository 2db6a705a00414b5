/*
 * Self-destructing tower that loses autoHealthDecrease health every second. On death it plays a
 * pulse explosion with screen shake, flash and sound, then deals AttackPower damage to every
 * attack-layer collider within its ExplotionRadio value.
 */
using UnityEngine;
using DG.Tweening;

public class Bomb : Tower
{
    private float timer = 1f;
    public int autoHealthDecrease;

    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);

            // Adds a second rather than resetting, which keeps the overshoot between frames.
            timer++;
        }

        base.Update();
    }

    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));

        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
        Collider2D[] circleArray = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer.value);
        foreach (Collider2D col in circleArray)
        {
            // Each collider found is expected to carry an Enemy.
            col.GetComponent<Enemy>().GainHp(-(int)AttackPower);
        }

        base.OnEnterDeath();
    }
}
