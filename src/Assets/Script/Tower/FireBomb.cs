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
		Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
		foreach (Collider2D collider2D in array)
		{
			Enemy component = collider2D.GetComponent<Enemy>();
			component.FlashAnime();
			component.AddState(enemyState, GetSpecialElementValue(SpecialElementType.BurnTime));
			float num = 0f;
			if (HasState("Tower_Weather_Heatwave_Lv1"))
			{
				num = 50f;
			}
			if (HasState("Tower_Weather_Heatwave_Lv2"))
			{
				num = 100f;
			}
			if (HasState("Tower_Weather_Heatwave_Lv3"))
			{
				num = 150f;
			}
			if (HasState("Tower_Weather_Heatwave_Lv4"))
			{
				num = 200f;
			}
			if (num != 0f)
			{
				collider2D.GetComponent<Enemy>().GainHp(-(int)num, isBulletDamge: false);
			}
		}
		base.OnEnterDeath();
	}
}
