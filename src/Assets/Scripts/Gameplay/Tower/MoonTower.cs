/*
 * A tower that attacks twice as often in the evening and, during the evening, heals HealthRecover
 * once per second. Its attack pulses over its whole range and damages up to ShrapnelNumber
 * enemies. Wall enemies are skipped, except Cloud enemies on the EnemyWall layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoonTower : Tower
{
	public override float AttackTime
	{
		get
		{
			float eveningRate = 1f;
			if (Singleton<LevelTimeManager>.Instance.TimeState == TimeState.Evening)
			{
				// Halving the attack interval doubles the rate. Example: attackTime 2 minus a 0.4
				// decrease gives 1.6 s, or 0.8 s in the evening.
				eveningRate /= 2f;
			}
			return (this.TowerData.attackTime - this.attackTimeDecrease) * eveningRate * this.AttackTimeMulRate;
		}
	}

	protected override void Update()
	{
		this.timeCount -= Time.deltaTime;
		if (this.timeCount <= 0f)
		{
			this.timeCount += 1f;
			if (Singleton<LevelTimeManager>.Instance.TimeState == TimeState.Evening)
			{
				int healthRecover = (int)this.GetSpecialElementValue(SpecialElementType.HealthRecover);
				if (healthRecover != 0)
				{
					this.GainHp(healthRecover, TowerDamageType.SelfDamage, null);
				}
			}
		}
		base.Update();
	}

	public override IEnumerator Attack()
	{
		Singleton<VFXManager>.Instance.InitBulletExploseVFX(this.attackVFX, base.transform.position, this.AttackRange);
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
		// Uses this class's own attackLayer, with 0.2 of extra reach beyond AttackRange.
		Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange + 0.2f, this.attackLayer);
		int hitCount = 0;
		int shrapnelNumber = (int)this.GetSpecialElementValue(SpecialElementType.ShrapnelNumber);
		foreach (Collider2D collider2D in enemies)
		{
			if (!(collider2D.GetComponent<Enemy>() is EnemyWall))
			{
				if (collider2D.gameObject.layer != LayerMask.NameToLayer("EnemyWall") || collider2D.GetComponent<Enemy>() is Cloud)
				{
					collider2D.GetComponent<Enemy>().GainHp(-(int)this.AttackPower, true, false);
					hitCount++;
					// The count is checked only after a hit, so a ShrapnelNumber of 0 or less
					// still damages one enemy.
					if (hitCount >= shrapnelNumber)
					{
						break;
					}
				}
			}
		}
		this.AttackAnime();
		yield return null;
	}

	public GameObject attackVFX;

	public LayerMask attackLayer;

	private float timeCount = 1f;
}
