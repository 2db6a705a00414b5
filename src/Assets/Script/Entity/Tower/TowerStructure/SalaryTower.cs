/*
 * Drains its own health every second. On death it heals every tower collider within ExplotionRadio
 * on the attack layer by HealPower, gives each one towerState for 40, plays the burst effects and
 * shows a localized floating label.
 */
using I2.Loc;
using UnityEngine;

public class SalaryTower : Tower
{

    public int autoHealthDecrease = 50;   //每秒自动扣血
    private float timer = 1f;        //计时器

    public TowerStateData_SO towerState;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        //Tick逻辑，每秒自动扣血
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // The timer gains one second rather than resetting, which carries the overshoot into
            // the next tick.
            timer++;
        }
        base.Update();
    }

    public override void OnEnterDeath()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosionDarkSun,
            transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        ScreenVFXManager.Instance.Flash(ScreenVFXManager.Instance.defaultFlashColorLight, 0.06f);
        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);
        var towers = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio),
            TowerData.attackLayer);
        foreach (var item in towers)
        {
            item.GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
            item.GetComponent<Tower>().AddState(towerState, 40);
        }
        // The string converts to an I2 LocalizedString term key, which is resolved to the current
        // language for the label; the tower's level is passed along with it.
        LocalizedString flyingText = "Tower_SalaryTower_FlyingText";
        DamageNumberManager.Instance.CreateNeonNumber(transform.position,transform,flyingText,level);
        base.OnEnterDeath();
    }
}
