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
			timeCount += 1f;
			int num = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
			if (num != 0)GainHp(num, TowerDamageType.SelfDamage);
		}
		base.Update();
	}
	public override IEnumerator Attack()
	{
		int i = ComboCount;
		while (i != 0)
		{
			Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.earthquakeTowerWave, base.transform.position, AttackRange);
			Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, attackLayer);
			int num2 = 0;
			int num3 = (int)GetSpecialElementValue(SpecialElementType.ShrapnelNumber);
			Collider2D[] array2 = array;
			foreach (Collider2D collider2D in array2)
			{
				if (!(collider2D.GetComponent<Enemy>() is EnemyWall))
				{
					if (collider2D.gameObject.layer != LayerMask.NameToLayer("EnemyWall") || collider2D.GetComponent<Enemy>() is Cloud)
					{
						collider2D.GetComponent<Enemy>().GainHp(-(int)AttackPower, isBulletDamge: true);
						num2++;
						if (num2 >= num3)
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
