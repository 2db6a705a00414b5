/*
 * Wall tower that heals itself every second and shows a fading explosion effect every 2.5 seconds
 * while alive. It filters incoming damage: electric damage is ignored, enemy bullets grant a brief
 * invulnerability window, and after the Repack2 level-4 upgrade enemy hits are flattened. Storm
 * weather states scale its regeneration.
 */
using UnityEngine;


public class ElectricWall : Tower
{
    private float timeCount = 1f;
    private float displayCounter = 2.5f;
    public GameObject explosionFade2;
    private bool upgrade3B;
    /// <summary>
    /// Invulnerability window after a bullet hit. It counts down every frame, even after death, and
    /// while it is positive, further enemy bullet damage is dropped.
    /// </summary>
    private float shieldWudiTime;
    protected override void Update()
    {
        if (shieldWudiTime > 0f)
        {
            shieldWudiTime -= Time.deltaTime;
        }
        if (TowerActiveState != TowerActiveState.Death)
        {
            timeCount -= Time.deltaTime;
            displayCounter -= Time.deltaTime;
            if (timeCount <= 0f)
            {
                timeCount += 1f;
                int healthRecover = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
                if (healthRecover != 0)
                {
                    GainHp(healthRecover, TowerDamageType.SelfDamage);
                }
            }
            if (displayCounter < 0f)
            {
                displayCounter = 2.5f;
                Singleton<VFXManager>.Instance.InitBulletExploseVFX(explosionFade2, base.transform.position, AttackRange);
            }
        }
        base.Update();
    }
    public override float GetSpecialElementValue(SpecialElementType elementType)
	{
		if (elementType == SpecialElementType.HealthRecover)
		{
			float healthRecover = base.GetSpecialElementValue(elementType);
			float stormRate = 1f;
			// Later checks override earlier ones, so the highest storm level wins: a base of 10
			// with Lv1 and Lv3 gives 10 × 1.8 = 18.
			if (HasState("Tower_Weather_Storm_Lv1"))
			{
				stormRate = 1.4f;
			}
			if (HasState("Tower_Weather_Storm_Lv2"))
			{
				stormRate = 1.6f;
			}
			if (HasState("Tower_Weather_Storm_Lv3"))
			{
				stormRate = 1.8f;
			}
			if (HasState("Tower_Weather_Storm_Lv4"))
			{
				stormRate = 2f;
			}
			return healthRecover * stormRate;
		}
		return base.GetSpecialElementValue(elementType);
	}
	public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        // With the upgrade, any enemy bullet or explosion hit becomes exactly 5 damage, however
        // large it was. Electric hits have already been zeroed above.
        if (value < 0 && (damageType == TowerDamageType.EnemyBullet || damageType == TowerDamageType.EnemyExplose || damageType == TowerDamageType.Eletric)
            && upgrade3B)
        {
            value = -5;
        }
        if (damageType == TowerDamageType.EnemyBullet && value < 0)
        {
            if (shieldWudiTime > 0f)
            {
                return;
            }
            // Each accepted bullet hit opens 0.08 seconds of immunity to further bullets.
            shieldWudiTime += 0.08f;
        }
        base.GainHp(value, damageType, enemy);
        // The effect plays on every call that gets this far, including heals and zeroed electric
        // hits.
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(explosionFade2, base.transform.position, AttackRange);
    }
    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        // upgrade3B is only set at level 4 of Repack2, and OnDegrade clears it at that same level
        // and repack.
        if (repack == TowerRepackType.Repack2 && level == 4)
        {
            upgrade3B = true;
        }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack2 && level == 4)
        {
            upgrade3B = false;
        }
    }
}
