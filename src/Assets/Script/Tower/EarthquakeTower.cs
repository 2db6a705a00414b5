/*
 * Damages enemies around the tower in ComboCount waves, ComboTime apart, and restores
 * HealthRecover health to itself once per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EarthquakeTower : Tower
{
	public LayerMask attackLayer;
	private float timeCount = 1f;
	protected override void Update()
	{
		timeCount -= Time.deltaTime;
		if (timeCount <= 0f)
		{
			// Adding 1 keeps the one-second rhythm even when a frame overshoots the timer.
			timeCount += 1f;
			int healthRecover = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
			if (healthRecover != 0)GainHp(healthRecover, TowerDamageType.SelfDamage);
		}
		base.Update();
	}
	public override IEnumerator Attack()
	{
		int i = ComboCount;
		while (i != 0)
		{
			Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.earthquakeTowerWave, base.transform.position, AttackRange);
			Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, attackLayer);
			int hitCount = 0;
			// ShrapnelNumber caps how many enemies each wave hits, taken in overlap order. With 0,
			// the first hit already makes hitCount 1, which is at least 0, so one enemy is still
			// damaged.
			int shrapnelNumber = (int)GetSpecialElementValue(SpecialElementType.ShrapnelNumber);
			foreach (Collider2D collider2D in enemies)
			{
				if (!(collider2D.GetComponent<Enemy>() is EnemyWall))
				{
					// EnemyWall components are skipped entirely, and on the EnemyWall layer only a
					// Cloud is damaged.
					if (collider2D.gameObject.layer != LayerMask.NameToLayer("EnemyWall") || collider2D.GetComponent<Enemy>() is Cloud)
					{
						collider2D.GetComponent<Enemy>().GainHp(-(int)AttackPower, isBulletDamge: true);
						hitCount++;
						if (hitCount >= shrapnelNumber)
						{
							break;
						}
					}
				}
			}
			AttackAnime();
			i--;
			yield return new WaitForSeconds(ComboTime);
		}
	}
}
