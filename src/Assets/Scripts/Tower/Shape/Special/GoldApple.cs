/*
 * Tower that drains its own health every second and, on death, heals and buffs every collider on
 * its attack layer within the ExplotionRadio radius.
 */
using UnityEngine;

public class GoldApple : Tower
{
    public EnemyStateData_SO enemyStateAdd;
    public int autoHealthDecrease = 50;
    float timer = 1;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // Adds 1 rather than resetting, so leftover time carries into the next second.
            timer++;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        ScreenVFXManager.Instance.ShakeScreen(1, 0.05f);
        ScreenVFXManager.Instance.Flash(ScreenVFXManager.Instance.defaultFlashColorLight, 0.06f);
        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);
        Collider2D[] col = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
        for (int i = 0; i < col.Length; i++)
        {
            // Each enemy gains HealPower truncated to int and receives enemyStateAdd for 6.6
            // seconds.
            col[i].GetComponent<Enemy>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower));
            col[i].GetComponent<Enemy>().AddState(enemyStateAdd, 1 + 5.6f);
        }
        base.OnEnterDeath();
    }
}
