/*
 * A bomb tower that loses autoHealthDecrease health each second as self damage. When it dies,
 * every enemy inside its explosion radius takes AttackPower damage, and then the base death logic
 * runs.
 */
using UnityEngine;

public class MiniBomb : Tower
{
	protected override void Update()
	{
		this.timer -= Time.deltaTime;
		if (this.timer < 0f)
		{
			this.GainHp(-this.autoHealthDecrease, TowerDamageType.SelfDamage, null);
			// Adding 1 instead of resetting keeps the one-second rhythm even when a frame
			// overshoots the timer.
			this.timer += 1f;
		}
		base.Update();
	}

	public override void OnEnterDeath()
	{
		Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse, base.transform.position, this.GetSpecialElementValue(SpecialElementType.ExplotionRadio));
		Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
		Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
		foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(base.transform.position, this.GetSpecialElementValue(SpecialElementType.ExplotionRadio), this.TowerData.attackLayer))
		{
			// All enemies on the attack layer within the radius take the full damage, with no
			// falloff.
			collider2D.GetComponent<Enemy>().GainHp(-(int)this.AttackPower, false, false);
		}
		base.OnEnterDeath();
	}

	private float timer = 1f;

	public int autoHealthDecrease;

	private int cnt;
}
