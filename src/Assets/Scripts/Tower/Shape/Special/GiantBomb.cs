/*
 * Tower that loses health every second and, on death, bursts into a ring of bullets along with a
 * screen flash, a shake and a sound.
 */
using UnityEngine;

public class GiantBomb : Tower
{
    public int autoHealthDecrease = 50;
    float timer = 1;
    public GameObject bulletPrefab;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // Adding 1 instead of resetting keeps the overshoot, so a timer at -0.02 becomes 0.98.
            timer++;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosionPulse, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
        ScreenVFXManager.Instance.Flash(ScreenVFXManager.Instance.defaultFlashColorLight, 0.06f);
        ScreenVFXManager.Instance.ShakeScreen(1, 0.05f);
        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.towerExploseBullet);
        int number = BulletNumber;
        for (int i = 0; i < number; i++)
        {
            // Bullet i is aimed BulletIntervalAngle * i degrees around the z axis from straight
            // up; for example, 8 bullets at 45 degrees make a full ring.
            Vector2 direction = Quaternion.AngleAxis(BulletIntervalAngle * i, Vector3.forward) * Vector2.up;
            PoolManager.Instance.GetObject(TowerData.bulletPrefab).GetComponent<Bullet>().Init(this, transform.position, direction.normalized * BulletSpeed, (int)AttackPower, 10, BounceTimes, 10, enemyState, stateTime);
        }
        base.OnEnterDeath();
    }
}
