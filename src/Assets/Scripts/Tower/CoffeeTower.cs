/*
 * A tower that drains its own health every second and bursts on death over tower colliders within
 * ExplotionRadio. Each one is healed by HealPower and given towerState for 30 seconds. It also
 * floats localized text from the Tower_CoffeeTower_FlyingText key, passing the tower's level.
 */
using UnityEngine;
using I2.Loc;

public class CoffeeTower : Tower
{
    public int autoHealthDecrease = 50;
    private float timer = 1;
    public TowerStateData_SO towerState;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // Drains autoHealthDecrease per tick. Adding 1 to the timer keeps overshoot, so ticks
            // average one per second.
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
            tower.GetComponent<Tower>().AddState(towerState, 30);
        }
        // The key goes through LocalizedString, so the text shown depends on the active language.
        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(transform.position, transform, (string)(LocalizedString)"Tower_CoffeeTower_FlyingText", level);
        base.OnEnterDeath();
    }
}
