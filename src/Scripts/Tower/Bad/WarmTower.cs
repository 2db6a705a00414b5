/*
 * Loses autoHealthDecrease health each second as self damage. On death it spawns an explosion
 * effect, screen flash and sound, then heals every tower in attackLayer within the ExplotionRadio
 * value by HealPower and adds towerState to each one before running the base death.
 */
using UnityEngine;

public class WarmTower : Tower
{
    public TowerStateData_SO towerState;

    public int autoHealthDecrease = 50;
    private float timer = 1f;

    protected override void Update()
    {
        timer -= Time.deltaTime;

        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // Adding 1 back keeps the overshoot, so the losses fall exactly once a second.
            timer += 1;
        }

        base.Update();
    }

    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, .06f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);

        // The attack layer is used here to find towers, and each hit is read through its Tower
        // component.
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer))
        {
            collider.GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
            collider.GetComponent<Tower>().AddState(towerState, -1f);
        }
        base.OnEnterDeath();

    }
}
