/*
 * Heals the tower once per second while the level is in evening, and attacks by sending bullets
 * onto random enemies around the locked target. Each bullet flies rightward from a point left of
 * its landing spot and lives just long enough to reach it.
 */
using System;
using System.Collections;
using UnityEngine;

public class StarTower : Tower
{
	protected override void Update()
	{
		this.timeCount -= Time.deltaTime;
		if (this.timeCount <= 0f)
		{
			// Adding rather than resetting keeps any overshoot, so ticks stay one second apart on
			// average.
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
		Collider2D[] circle = Physics2D.OverlapCircleAll(this.lockTarget.transform.position, this.BulletIntervalAngle / 10 + 2, this.TowerData.attackLayer);
		// Each of the ComboCount rounds picks one random enemy near the target and fires
		// BulletNumber bullets at points up to 10 units around it.
		for (int i = this.ComboCount; i != 0; i--)
		{
			Enemy target = circle[UnityEngine.Random.Range(0, circle.Length)].GetComponent<Enemy>();
			for (int j = 0; j < this.BulletNumber; j++)
			{
				UnityEngine.Random.Range(0f, 360f);
				Vector2 offset = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(0f, 10f);
				this.Shoot((Vector2)target.transform.position + offset + new Vector2(UnityEngine.Random.Range(-7f, -12f), 0f), (Vector2)target.transform.position + offset);
			}
			this.AttackAnime();
			yield return new WaitForSeconds(this.ComboTime);
		}
	}

	public void Shoot(Vector2 startPos, Vector2 endPos)
	{
		// Lifetime is distance over speed, e.g. 10 units at speed 20 gives 0.5 seconds.
		Singleton<PoolManager>.Instance.GetObject(this.TowerData.bulletPrefab).GetComponent<Bullet>().Init(this, startPos, Vector2.right * this.BulletSpeed, (int)this.AttackPower, this.PenetrationTimes, this.BounceTimes, Vector2.Distance(startPos, endPos) / this.BulletSpeed, this.enemyState, this.stateTime);
	}

	private float timeCount = 1f;
}
