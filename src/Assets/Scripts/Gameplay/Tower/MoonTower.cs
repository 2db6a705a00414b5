using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoonTower : Tower
{
	public override float AttackTime
	{
		get
		{
			float num = 1f;
			if (Singleton<LevelTimeManager>.Instance.TimeState == TimeState.Evening)
			{
				num /= 2f;
			}
			return (this.TowerData.attackTime - this.attackTimeDecrease) * num * this.AttackTimeMulRate;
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
				int num = (int)this.GetSpecialElementValue(SpecialElementType.HealthRecover);
				if (num != 0)
				{
					this.GainHp(num, TowerDamageType.SelfDamage, null);
				}
			}
		}
		base.Update();
	}

	public override IEnumerator Attack()
	{
		Singleton<VFXManager>.Instance.InitBulletExploseVFX(this.attackVFX, base.transform.position, this.AttackRange);
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
		Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange + 0.2f, this.attackLayer);
		int num = 0;
		int num2 = (int)this.GetSpecialElementValue(SpecialElementType.ShrapnelNumber);
		foreach (Collider2D collider2D in array)
		{
			if (!(collider2D.GetComponent<Enemy>() is EnemyWall))
			{
				if (collider2D.gameObject.layer != LayerMask.NameToLayer("EnemyWall") || collider2D.GetComponent<Enemy>() is Cloud)
				{
					collider2D.GetComponent<Enemy>().GainHp(-(int)this.AttackPower, true, false);
					num++;
					if (num >= num2)
					{
						break;
					}
				}
			}
		}
		this.AttackAnime();
		yield return null;
		yield break;
	}

	public GameObject attackVFX;

	public LayerMask attackLayer;

	private float timeCount = 1f;
}
