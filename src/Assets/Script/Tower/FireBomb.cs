/*
 * Self-draining bomb tower that loses autoHealthDecrease health every second. When it dies it
 * explodes, burning every enemy within ExplotionRadio and adding flat damage when a heatwave
 * weather state is present.
 */
using UnityEngine;

public class FireBomb : Tower
{
    public GameObject explosionPrefab;
    public int autoHealthDecrease = 50;
    private float timer = 1f;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0f)
        {
            // With the default 50, a bomb with 500 health lasts about ten seconds; the timer adds
            // 1 to keep the rhythm.
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer += 1f;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse, base.transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
		Singleton<VFXManager>.Instance.InitVFX(explosionPrefab, base.transform.position, Vector2.right);
		Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
		Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
		Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
		foreach (Collider2D collider2D in enemies)
		{
			Enemy enemy = collider2D.GetComponent<Enemy>();
			enemy.FlashAnime();
			enemy.AddState(enemyState, GetSpecialElementValue(SpecialElementType.BurnTime));
			float heatwaveDamage = 0f;
			// Later checks override earlier ones, so the highest heatwave level sets the damage,
			// from 50 at Lv1 to 200 at Lv4.
			if (HasState("Tower_Weather_Heatwave_Lv1"))
			{
				heatwaveDamage = 50f;
			}
			if (HasState("Tower_Weather_Heatwave_Lv2"))
			{
				heatwaveDamage = 100f;
			}
			if (HasState("Tower_Weather_Heatwave_Lv3"))
			{
				heatwaveDamage = 150f;
			}
			if (HasState("Tower_Weather_Heatwave_Lv4"))
			{
				heatwaveDamage = 200f;
			}
			if (heatwaveDamage != 0f)
			{
				collider2D.GetComponent<Enemy>().GainHp(-(int)heatwaveDamage, isBulletDamge: false);
			}
		}
		// The base death handling runs last, after the explosion has used this tower's position
		// and states.
		base.OnEnterDeath();
	}
}
