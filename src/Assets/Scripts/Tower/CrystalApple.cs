/*
 * A tower that drains its own health every second and, on death, shakes and flashes the screen. It
 * then reaches every collider on its attack layer within ExplotionRadio: each Enemy gets GainHp
 * with HealPower unchanged and enemyStateAdd for 6.6 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class CrystalApple : Tower
{
    public int autoHealthDecrease = 50;
    private float timer = 1;
    public EnemyStateData_SO enemyStateAdd;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // Loses autoHealthDecrease, 50 by default, per tick as SelfDamage.
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer += 1;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        // Colliders come from TowerData.attackLayer and are read as Enemy, so that layer has to
        // hold only enemies.
        var allEnemy = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
        foreach (var enemy in allEnemy)
        {
            enemy.GetComponent<Enemy>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower));
            enemy.GetComponent<Enemy>().AddState(enemyStateAdd,6.6f);
        }
        base.OnEnterDeath();
    }
}
