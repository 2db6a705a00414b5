/*
 * A tower that drains its own health every second and bursts on death. The burst heals tower
 * colliders within ExplotionRadio by HealPower and gives each attacking tower +5
 * AttackPowerEncrease.
 */
using UnityEngine;
using DG.Tweening;

public class CandyTowerB : Tower
{
    public int autoHealthDecrease = 50;
    private float timer = 1;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // Ticks autoHealthDecrease as SelfDamage each second. With the default 50, a tower
            // with 500 health lasts about 10 s.
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer += 1;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        var allTower = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
        foreach (var tower in allTower)
        {
            tower.GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
            // Towers whose AttackPower reads 0 are skipped, so non-attacking towers get no attack
            // bonus. The check uses the current, multiplied value.
            if (tower.GetComponent<Tower>().AttackPower != 0)
            {
                tower.GetComponent<Tower>().AttackPowerEncrease += 5;
            }
        }
        base.OnEnterDeath();
    }
}
