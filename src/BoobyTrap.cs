/*
 * Trap with no timer of its own: when it dies it plays a pulse explosion with shake, flash and
 * sound, and deals AttackPower, truncated to an int, to each attack-layer collider within its
 * ExplotionRadio value.
 */
using UnityEngine;
using DG.Tweening;
public class BoobyTrap : Tower
{
    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));

        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
        Collider2D[] circleArray = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer.value);
        foreach (Collider2D col in circleArray)
        {
            col.GetComponent<Enemy>().GainHp(-(int)AttackPower);
        }

        base.OnEnterDeath();
    }
}
