/*
 * A tesla tower whose strength grows with neighbouring EarthTower and Generator towers and with
 * storm weather states. Awake starts extraAttack, a coroutine that keeps running beside the main
 * Attack and zaps the nearest visible enemy for a fixed 20 every fraction of a second.
 * SearchTarget and extraAttack both write lockTarget, and Attack reads it for its main hit. Attack
 * does three things: it deals a small splash around the tower, gives the locked enemy up to its
 * remaining health, and chains the leftover damage to enemies around that target. Negative
 * electric damage to this tower is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MegaTeslaEX : Tower
{
	public override float AttackPower
	{
		// Each EarthTower or Generator returned by GetTowersBySquare with range 1 adds its level
		// times this tower's per-level bonus, so levelatkBouns needs at least Level entries.
		// Example: base 30, no increase, two level-2 neighbours and a bonus of 5 give 30 + 20 =
		// 50, and Storm Lv2 turns that into 75 before AttackPowerMulRate.
		get
		{
			float neighbourBonus = 0f;
			foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowersBySquare(base.transform.position, 1))
			{
				if (tower.TowerData.towerName == "EarthTower" || tower.TowerData.towerName == "Generator")
				{
					neighbourBonus += tower.Level * this.levelatkBouns[base.Level - 1];
				}
			}
			float stormRate = 1f;
			// Each later check overwrites the rate, so the highest storm level present wins.
			if (base.HasState("Tower_Weather_Storm_Lv1"))
			{
				stormRate = 1.25f;
			}
			if (base.HasState("Tower_Weather_Storm_Lv2"))
			{
				stormRate = 1.5f;
			}
			if (base.HasState("Tower_Weather_Storm_Lv3"))
			{
				stormRate = 1.75f;
			}
			if (base.HasState("Tower_Weather_Storm_Lv4"))
			{
				stormRate = 2f;
			}
			return (this.TowerData.attackPower + this.attackPowerEncrease + neighbourBonus) * stormRate * this.AttackPowerMulRate;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		base.StartCoroutine(this.extraAttack());
	}

	/// <summary>
	/// The loop never ends; while the tower is dead it only waits a frame per pass, so striking
	/// resumes after a revive.
	/// </summary>
	public IEnumerator extraAttack()
	{
		for (;;)
		{
			if (this.TowerActiveState != TowerActiveState.Death)
			{
				// Every neighbour level cuts 0.005 s from the wait. Example: two level-3
				// neighbours give 0.24 - 0.03 = 0.21 s.
				float time = 0.24f;
				foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowersBySquare(base.transform.position, 1))
				{
					if (tower.TowerData.towerName == "EarthTower" || tower.TowerData.towerName == "Generator")
					{
						time -= 0.005f * tower.Level;
					}
				}
				Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange, this.TowerData.attackLayer);
				// lockTarget is not cleared first, so if no visible enemy is in reach the previous
				// target is kept, and the range test before the strike decides whether it is hit.
				float minDistance = 9999f;
				foreach (Collider2D collider2D in enemies)
				{
					// Visibility is tested at the enemy's predicted position after the time a
					// bullet would take to reach it.
					if (!this.CheckHide(base.transform.position, collider2D.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(base.transform.position, collider2D.transform.position) / this.BulletSpeed)))
					{
						float distance = Vector2.Distance(collider2D.GetComponent<Enemy>().transform.position, base.transform.position);
						// The 0.5 margin lets an enemy just past AttackRange still be chosen.
						if (minDistance > distance && distance < this.AttackRange + 0.5f)
						{
							minDistance = distance;
							this.lockTarget = collider2D.transform;
						}
					}
				}
				if (base.TargetExsit(this.lockTarget) && Vector2.Distance(this.lockTarget.position, base.transform.position) < this.AttackRange + 0.5f)
				{
					int extralatk = 20;
					Enemy target = this.lockTarget.GetComponent<Enemy>();
					target.GainHp(-extralatk, true, true);
					Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, base.transform.position, target.transform.position, 0f, 0.3f, 0.05f, 0.3f);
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
		// Splash of 50 within 1.5 runs first, so the target's Health read below already reflects
		// it when the target is that close.
		foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(base.transform.position, 1.5f, this.TowerData.attackLayer))
		{
			collider2D.GetComponent<Enemy>().GainHp(-50, false, false);
		}
		Enemy enemy = this.lockTarget.GetComponent<Enemy>();
		this.AttackAnime();
		Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, base.transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
		Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.bulletDamageThunder, enemy.transform.position, Vector2.right);
		int damage = (int)this.AttackPower;
		// The target absorbs its health, at least 15 and at most the full damage. Example with
		// damage 100: health 40 takes 40 and leaves 60 to chain, health 5 takes 15 and leaves 85,
		// health 300 takes 100 and leaves nothing.
		int targetDamage = Mathf.Min(Mathf.Clamp(enemy.Health, 15, (int)this.AttackPower), damage);
		enemy.GainHp(-targetDamage, true, true);
		damage -= targetDamage;
		float chainRate = 1f;
		// With chainRate at 1 the chain pool equals the leftover damage.
		int chainDamage = (int)(damage * chainRate);
		if (chainDamage > 0)
		{
			foreach (Collider2D nearbyCollider in Physics2D.OverlapCircleAll(enemy.transform.position, 5.5f, this.TowerData.attackLayer))
			{
				Enemy nearbyEnemy = nearbyCollider.GetComponent<Enemy>();
				if (nearbyEnemy != enemy)
				{
					// Each other enemy within 5.5 of the target takes its health clamped to
					// 15..200, capped by what is left in the pool, and the loop stops once the
					// pool is used up.
					int hitDamage = Mathf.Min(Mathf.Clamp(nearbyEnemy.Health, 15, 200), chainDamage);
					nearbyEnemy.GainHp(-hitDamage, true, true);
					chainDamage -= hitDamage;
					Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, nearbyCollider.transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
					if (chainDamage <= 0)
					{
						break;
					}
				}
			}
		}
		Singleton<VFXManager>.Instance.InitVFX(this.atkVFX, base.transform.position, Vector2.right);
		yield return null;
	}

	public override void SearchTarget()
	{
		this.lockTarget = null;
		Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange, this.TowerData.attackLayer);
		float minDistance = 9999f;
		foreach (Collider2D collider2D in enemies)
		{
			if (!this.CheckHide(base.transform.position, collider2D.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(base.transform.position, collider2D.transform.position) / this.BulletSpeed)))
			{
				float distance = Vector2.Distance(collider2D.GetComponent<Enemy>().transform.position, base.transform.position);
				if (minDistance > distance)
				{
					minDistance = distance;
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
		// Electric damage is zeroed and healing passes through unchanged.
		if (damageType == TowerDamageType.Eletric && value < 0)
		{
			value = 0;
		}
		base.GainHp(value, damageType, enemy);
	}

	public GameObject atkVFX;

	/// <summary>
	/// Per-level multiplier applied to each neighbour's level in AttackPower, indexed by Level - 1.
	/// </summary>
	public List<float> levelatkBouns;
}
