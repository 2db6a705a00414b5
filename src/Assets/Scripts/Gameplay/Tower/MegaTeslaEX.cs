using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MegaTeslaEX : Tower
{
	public override float AttackPower
	{
		get
		{
			float num = 0f;
			foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowersBySquare(base.transform.position, 1))
			{
				if (tower.TowerData.towerName == "EarthTower" || tower.TowerData.towerName == "Generator")
				{
					num += (float)tower.Level * this.levelatkBouns[base.Level - 1];
				}
			}
			float num2 = 1f;
			if (base.HasState("Tower_Weather_Storm_Lv1"))
			{
				num2 = 1.25f;
			}
			if (base.HasState("Tower_Weather_Storm_Lv2"))
			{
				num2 = 1.5f;
			}
			if (base.HasState("Tower_Weather_Storm_Lv3"))
			{
				num2 = 1.75f;
			}
			if (base.HasState("Tower_Weather_Storm_Lv4"))
			{
				num2 = 2f;
			}
			return (this.TowerData.attackPower + this.attackPowerEncrease + num) * num2 * this.AttackPowerMulRate;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		base.StartCoroutine(this.extraAttack());
	}

	public IEnumerator extraAttack()
	{
		for (;;)
		{
			if (this.TowerActiveState != TowerActiveState.Death)
			{
				float time = 0.24f;
				using (List<Tower>.Enumerator enumerator = Singleton<MapTowerManager>.Instance.GetTowersBySquare(base.transform.position, 1).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Tower tower = enumerator.Current;
						if (tower.TowerData.towerName == "EarthTower" || tower.TowerData.towerName == "Generator")
						{
							time -= 0.005f * (float)tower.Level;
						}
					}
				}
				Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange, this.TowerData.attackLayer);
				float num = 9999f;
				foreach (Collider2D collider2D in array)
				{
					if (!this.CheckHide(base.transform.position, collider2D.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(base.transform.position, collider2D.transform.position) / this.BulletSpeed)))
					{
						float num2 = Vector2.Distance(collider2D.GetComponent<Enemy>().transform.position, base.transform.position);
						if (num > num2 && num2 < this.AttackRange + 0.5f)
						{
							num = num2;
							this.lockTarget = collider2D.transform;
						}
					}
				}
				if (base.TargetExsit(this.lockTarget) && Vector2.Distance(this.lockTarget.position, base.transform.position) < this.AttackRange + 0.5f)
				{
					int extralatk = 20;
					Enemy component2 = this.lockTarget.GetComponent<Enemy>();
					component2.GainHp(-extralatk, true, true);
					Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, base.transform.position, component2.transform.position, 0f, 0.3f, 0.05f, 0.3f);
				}
				yield return new WaitForSeconds(time);
			}
			else
			{
				yield return null;
			}
		}
	}

	public override IEnumerator Attack()
	{
		Singleton<ScreenVFXManager>.Instance.ShakeScreen(0.5f, 0.02f);
		foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(base.transform.position, 1.5f, this.TowerData.attackLayer))
		{
			collider2D.GetComponent<Enemy>().GainHp(-50, false, false);
		}
		Enemy enemy = this.lockTarget.GetComponent<Enemy>();
		this.AttackAnime();
		Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, base.transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
		Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.bulletDamageThunder, enemy.transform.position, Vector2.right);
		int num = (int)this.AttackPower;
		int num2 = Mathf.Min(Mathf.Clamp(enemy.Health, 15, (int)this.AttackPower), num);
		enemy.GainHp(-num2, true, true);
		num -= num2;
		float num3 = 1f;
		int num4 = (int)((float)num * num3);
		if (num4 > 0)
		{
			foreach (Collider2D collider2D2 in Physics2D.OverlapCircleAll(enemy.transform.position, 5.5f, this.TowerData.attackLayer))
			{
				Enemy component = collider2D2.GetComponent<Enemy>();
				if (!(component == enemy))
				{
					int num5 = Mathf.Min(Mathf.Clamp(component.Health, 15, 200), num4);
					component.GainHp(-num5, true, true);
					num4 -= num5;
					Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, collider2D2.transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
					if (num4 <= 0)
					{
						break;
					}
				}
			}
		}
		Singleton<VFXManager>.Instance.InitVFX(this.atkVFX, base.transform.position, Vector2.right);
		yield return null;
		yield break;
	}

	public override void SearchTarget()
	{
		this.lockTarget = null;
		Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange, this.TowerData.attackLayer);
		float num = 9999f;
		foreach (Collider2D collider2D in array)
		{
			if (!this.CheckHide(base.transform.position, collider2D.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(base.transform.position, collider2D.transform.position) / this.BulletSpeed)))
			{
				float num2 = Vector2.Distance(collider2D.GetComponent<Enemy>().transform.position, base.transform.position);
				if (num > num2)
				{
					num = num2;
					this.lockTarget = collider2D.transform;
				}
			}
		}
		if (base.TargetExsit(this.lockTarget))
		{
			this.TowerActiveState = TowerActiveState.Attack;
		}
	}

	public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
	{
		if (damageType == TowerDamageType.Eletric && value < 0)
		{
			value = 0;
		}
		base.GainHp(value, damageType, enemy);
	}

	public GameObject atkVFX;

	public List<float> levelatkBouns;
}
