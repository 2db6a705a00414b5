/*
 * A tower that takes autoHealthDecrease self-damage every second and explodes when it dies. The
 * explosion plays a pulse effect, an explosion effect, a screen flash and shake, and a sound. It
 * then applies enemyState for FreezeTime seconds to every enemy on the attack layer within the
 * ExplotionRadio special value. Under a snowy weather state it also adds enemyFreeze to those
 * enemies.
 */
using UnityEngine;

public class IceBomb : Tower
{
    public EnemyStateData_SO enemyFreeze;
    private float timer = 1;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // Adding 1 keeps the leftover time, so the self-damage averages one tick per second.
            timer = timer + 1;
        }
        base.Update();
    }
    public GameObject explosionPrefab;
    public int autoHealthDecrease;
    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        Singleton<VFXManager>.Instance.InitVFX(explosionPrefab, transform.position, Vector2.right);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
        Collider2D[] attackCollider2Ds = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
        foreach (var attackCollider in attackCollider2Ds)
        {
            var enemy = attackCollider.GetComponent<Enemy>();
            enemy.FlashAnime();
            enemy.AddState(enemyState, GetSpecialElementValue(SpecialElementType.FreezeTime));
            float duration = 0;
            // The checks run from Lv1 to Lv4, so the highest snowy level present sets the
            // duration: 4, 5, 6 or 7 seconds. With no snowy state the duration stays 0 and
            // enemyFreeze is skipped.
            if (HasState("Tower_Weather_Snowy_Lv1"))
            {
                duration = 4;
            }
            if (HasState("Tower_Weather_Snowy_Lv2"))
            {
                duration = 5;
            }
            if (HasState("Tower_Weather_Snowy_Lv3"))
            {
                duration = 6;
            }
            if (HasState("Tower_Weather_Snowy_Lv4"))
            {
                duration = 7;
            }
            if (duration>0)
            {
                enemy.AddState(enemyFreeze, duration);
            }
        }
        // The base death handling runs only after every enemy in range has been affected.
        base.OnEnterDeath();
    }
}
