/*
 * A sun tower driven by the level's day cycle, listening to time events between OnEnable and
 * OnDisable. On each new day other than day 0 and the last, it glows and clears nearby enemies in
 * growing rings, unless a level buff forbids it. On the evening before the last day it charges up
 * through three VFX phases. From level 2 it produces money on a cooldown, and from level 3 it also
 * produces rock. On the day before the last, enemies nearby, low health or death can stop the
 * level's delayed win in exchange for invincibility and a heal. When it dies outside Win or Lose,
 * it unloads the level and destroys every other tower outward from itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniSunTower : Tower
{
	protected override void Awake()
	{
		base.Awake();
		// First payouts come after 10 s and 36 s; later ones use the cooldowns from
		// GetSpecialElementValue.
		this.moneyProduceCooldown = 10f;
		this.rockProduceCooldown = 36f;
		// Overrides the 1.5 field default with a random enemy-detection radius for CheckEnemy.
		this.approveRange = UnityEngine.Random.Range(0.6f, 2.4f);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		LevelEventHander.TimeStateChangeEvent += this.OnTimeStateChangeEvent;
		LevelEventHander.StartNewDayEvent += this.OnStartNewDayEvent;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		LevelEventHander.TimeStateChangeEvent -= this.OnTimeStateChangeEvent;
		LevelEventHander.StartNewDayEvent -= this.OnStartNewDayEvent;
	}

	private void OnStartNewDayEvent(int day)
	{
		// Set before the map check, so even an off-map tower gets 5 s of invincibility each new
		// day.
		this.InvincibleTime = 5f;
		if (!Singleton<MapDataManager>.Instance.CheckIsInMap(Singleton<MapDataManager>.Instance.WorldToArrayPos(base.transform.position).y, Singleton<MapDataManager>.Instance.WorldToArrayPos(base.transform.position).x, true))
		{
			return;
		}
		// The clearing wave runs on middle days only, since day 0 and the final day are excluded.
		if (day != 0 && day != Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay)
		{
			Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerGlowVFX, base.transform.position, Vector2.right);
			if (!Singleton<LevelBuffManager>.Instance.noDamageSunTower)
			{
				base.StartCoroutine(this.KillEnemies());
			}
		}
		if (day == Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay)
		{
			Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerGlowVFX, base.transform.position, Vector2.right);
			this.InvincibleTime = 10f;
		}
	}

	private void OnTimeStateChangeEvent(int day, TimeState timeState)
	{
		// Fires on the evening of the day before the last. Example: a 90 s evening gives phase
		// delays of 30 s and 60 s, so the extra VFX appear at one and two thirds of the evening.
		// dayDataList must have an entry for that day.
		if (day + 1 == Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay && timeState == TimeState.Evening)
		{
			this.phase2Delay = Singleton<LevelDataManager>.Instance.LevelData_SO.dayDataList[day].EveningSecond / 3f;
			this.phase3Delay = this.phase2Delay * 2f;
			this.raisePowerVFX = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerRaisePower1VFX, base.transform.position, Vector2.right);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (this.phase2Delay > 0f)
		{
			this.phase2Delay -= Time.deltaTime;
			if (this.phase2Delay <= 0f)
			{
				this.phase2Delay = 0f;
				if (Singleton<LevelTimeManager>.Instance.CurrentDay >= 2)
				{
					this.raisePowerVFX2 = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerRaisePower2VFX, base.transform.position, Vector2.right);
				}
			}
		}
		if (this.phase3Delay > 0f)
		{
			this.phase3Delay -= Time.deltaTime;
			if (this.phase3Delay <= 0f)
			{
				this.phase3Delay = 0f;
				if (Singleton<LevelTimeManager>.Instance.CurrentDay >= 1)
				{
					this.raisePowerVFX3 = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerRaisePower3VFX, base.transform.position, Vector2.right);
				}
			}
		}
		if (this.towerActiveState != TowerActiveState.Death && !Singleton<LevelBuffManager>.Instance.poorSunTower && this.Level >= 2)
		{
			this.moneyProduceCooldown -= Time.deltaTime;
			if (this.moneyProduceCooldown <= 0f)
			{
				// Adding the cooldown instead of setting it keeps the payout rate steady when a
				// frame overshoots zero.
				this.moneyProduceCooldown += this.GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);
				int money = (int)this.GetSpecialElementValue(SpecialElementType.MoneyProduction);
				Singleton<LevelDataManager>.Instance.GainMoney(money);
				Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(base.transform.position, money);
				this.AttackAnime();
			}
		}
		if (this.towerActiveState != TowerActiveState.Death && !Singleton<LevelBuffManager>.Instance.poorSunTower && this.Level >= 3)
		{
			this.rockProduceCooldown -= Time.deltaTime;
			if (this.rockProduceCooldown <= 0f)
			{
				this.rockProduceCooldown += this.GetSpecialElementValue(SpecialElementType.RockProduceCooldown);
				int rock = (int)this.GetSpecialElementValue(SpecialElementType.RockProduction);
				Singleton<LevelDataManager>.Instance.GainRock(rock);
				Singleton<DamageNumberManager>.Instance.CreateRockProduceNumber(base.transform.position, rock);
				this.AttackAnime();
			}
		}
		if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Fight)
		{
			this.CheckEnemy();
		}
	}

	public void CheckEnemy()
	{
		// Only active on the day before the last.
		if (Singleton<LevelTimeManager>.Instance.CurrentDay != Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay - 1)
		{
			return;
		}
		if (Physics2D.OverlapCircleAll(base.transform.position, this.approveRange, this.TowerData.attackLayer).Length != 0 && Singleton<LevelTimeManager>.Instance.UsingDelayWin())
		{
			// When enemies come within approveRange while the delayed win is in use, the tower
			// gains 2 s of invincibility and the delayed win is stopped.
			this.InvincibleTime += 2f;
			Singleton<LevelTimeManager>.Instance.StopDelayWin();
		}
	}

	/// <summary>
	/// Both production cooldowns return 0 below their unlock level (2 for money, 3 for rock) and
	/// are otherwise scaled by AttackTimeMulRate. Every other element type passes straight to the
	/// base.
	/// </summary>
	public override float GetSpecialElementValue(SpecialElementType elementType)
	{
		if (elementType == SpecialElementType.MoneyProduceCooldown)
		{
			if (base.Level < 2)
			{
				return 0f;
			}
			return base.GetSpecialElementValue(elementType) * this.AttackTimeMulRate;
		}
		else
		{
			if (elementType != SpecialElementType.RockProduceCooldown)
			{
				return base.GetSpecialElementValue(elementType);
			}
			if (base.Level < 3)
			{
				return 0f;
			}
			return base.GetSpecialElementValue(elementType) * this.AttackTimeMulRate;
		}
	}

	public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
	{
		if (damageType == TowerDamageType.Eletric && value < 0)
		{
			value = 0;
		}
		// With the fragile buff, any damage becomes damage equal to current health. The attacking
		// enemy is not forwarded to the base in either branch.
		if (value < 0 && Singleton<LevelBuffManager>.Instance.fragialSunTower)
		{
			base.GainHp(-this.Health, damageType, null);
		}
		else
		{
			if (value < 0 && this.InvincibleTime <= 0f)
			{
				// Thresholds are checked before the hit lands, using the projected health, and
				// only when the tower is not invincible.
				this.CheckHpRate(value);
			}
			base.GainHp(value, damageType, null);
		}
		// Below 20% health with the delayed win in use, the tower gains 2 s of invincibility and
		// heals 50 to 399 (the integer Random.Range excludes 400), and the delayed win is stopped.
		if (this.Health < this.MaxHealth * 0.2f && Singleton<LevelTimeManager>.Instance.UsingDelayWin())
		{
			this.InvincibleTime += 2f;
			this.Health += UnityEngine.Random.Range(50, 400);
			Singleton<LevelTimeManager>.Instance.StopDelayWin();
		}
	}

	public void CheckHpRate(int value)
	{
		if (value >= 0)
		{
			return;
		}
		if (!this.upgrade_4A)
		{
			return;
		}
		// Projected health ratio after this hit, computed in float.
		float hpRate = (this.Health + value) / (float)this.MaxHealth;
		// At most one explosion per hit, because of the else-if chain. Example: a hit from 80% to
		// 20% spends only the 66 flag, and a later hit to 15% spends the 33 flag.
		if (hpRate <= 2f / 3 && this.damage66)
		{
			this.damage66 = false;
			this.MiniExplosion();
		}
		else if (hpRate <= 1f / 3 && this.damage33)
		{
			this.damage33 = false;
			this.MiniExplosion();
		}
		else if (hpRate <= 0.1f && this.damage0)
		{
			this.damage0 = false;
			this.MiniExplosion();
		}
	}

	public void MiniExplosion()
	{
		this.InvincibleTime += 2f;
		Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerHugeDamage, base.transform.position, Vector2.right);
		Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
		Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerRevive);
		foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(base.transform.position, 1.5f, this.TowerData.attackLayer))
		{
			// Each enemy within 1.5 takes half of its max health plus 40, using integer division.
			// Example: max health 100 gives 70.
			collider2D.GetComponent<Enemy>().GainHp(-(collider2D.GetComponent<Enemy>().MaxHealth + 40) / 2, false, false);
		}
	}

	public override void OnEnterDeath()
	{
		// While the delayed win is in use, dying stops it and adds a small heal and 2 s of
		// invincibility, but the charge VFX are still stopped and KillTowers can still start
		// below.
		if (Singleton<LevelTimeManager>.Instance.UsingDelayWin())
		{
			this.Health += UnityEngine.Random.Range(0, 50);
			this.InvincibleTime += 2f;
			Singleton<LevelTimeManager>.Instance.StopDelayWin();
		}
		if (this.raisePowerVFX != null)
		{
			this.raisePowerVFX.Stop();
		}
		if (this.raisePowerVFX2 != null)
		{
			this.raisePowerVFX2.Stop();
		}
		if (this.raisePowerVFX3 != null)
		{
			this.raisePowerVFX3.Stop();
		}
		if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Win || Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Lose)
		{
			return;
		}
		// base.OnEnterDeath is not called here; KillTowers calls it after its 4.2 s charge.
		base.StartCoroutine(this.KillTowers());
	}

	public override void OnUpgrade(int level, TowerRepackType repack)
	{
		base.OnUpgrade(level, repack);
		// Only the Repack1 branch at level 4 arms the three health-threshold explosions.
		if (repack == TowerRepackType.Repack1 && level == 4)
		{
			this.upgrade_4A = true;
			this.damage66 = true;
			this.damage33 = true;
			this.damage0 = true;
		}
	}

	public override void ReviveTower()
	{
		base.ReviveTower();
		// A revive re-arms all three thresholds when the upgrade is owned.
		if (this.upgrade_4A)
		{
			this.damage66 = true;
			this.damage33 = true;
			this.damage0 = true;
		}
	}

	public IEnumerator KillEnemies()
	{
		yield return new WaitForSeconds(1f);
		// Ring count is the map diagonal plus 5. Example: a 30 x 20 map gives 36 + 5 = 41 steps,
		// about 4.1 s.
		int length = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
		Dictionary<Collider2D, bool> flagDict = new Dictionary<Collider2D, bool>();
		for (int i = 1; i <= length; i++)
		{
			foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(base.transform.position, i, this.TowerData.attackLayer))
			{
				// flagDict makes each collider count once across the growing circles. Only enemies
				// first reached at a radius of 8 or less are killed.
				if (!flagDict.ContainsKey(collider2D))
				{
					flagDict.Add(collider2D, true);
					if (i > 8)
					{
						break;
					}
					collider2D.GetComponent<Enemy>().KillSelf(true);
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public IEnumerator KillTowers()
	{
		// The level is unloaded before the death sequence plays; the 12 s of invincibility covers
		// the 4.2 s charge.
		Singleton<GameManager>.Instance.UnloadLevel(false, false, false);
		this.InvincibleTime = 12f;
		ParticleSystem vfx = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerEnterDeathVFX, base.transform.position, Vector2.right);
		vfx.Play();
		yield return new WaitForSeconds(4.2f);
		base.OnEnterDeath();
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.sunTowerDeath);
		vfx.Stop();
		Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerDeathVFX, base.transform.position, Vector2.right);
		Singleton<ScreenVFXManager>.Instance.ShakeScreen(5f, 0.3f);
		int length = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
		Tower[] towers = UnityEngine.Object.FindObjectsOfType<Tower>();
		for (int i = 1; i <= length; i++)
		{
			for (int j = 0; j < towers.Length; j++)
			{
				// Unity's overloaded == makes towers destroyed in an earlier ring compare equal to
				// null after the yield, so each tower is handled once.
				if (towers[j] != null && towers[j] != this)
				{
					if (Vector2.Distance(towers[j].transform.position, base.transform.position) < i)
					{
						if (towers[j].TowerActiveState != TowerActiveState.Death)
						{
							towers[j].OnEnterDeath();
						}
						Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, towers[j].transform.position, Vector2.right);
						UnityEngine.Object.Destroy(towers[j].gameObject);
						// Destroy takes effect at the end of the frame, so the tower's position is
						// still readable here to remove it from the map.
						Singleton<MapTowerManager>.Instance.DelTower(towers[j].transform.position);
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, base.transform.position, Vector2.right);
		UnityEngine.Object.Destroy(base.gameObject);
		Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
	}

	private float rockProduceCooldown;

	private float moneyProduceCooldown;

	private float approveRange = 1.5f;

	private ParticleSystem raisePowerVFX;

	private ParticleSystem raisePowerVFX2;

	private ParticleSystem raisePowerVFX3;

	/// <summary>
	/// Unity-assigned or unused charge-phase system; only the three raisePowerVFX fields are
	/// stopped on death.
	/// </summary>
	private ParticleSystem fullPowerVFX;

	private float phase2Delay;

	private float phase3Delay;

	/// <summary>
	/// One-shot flags for the 66%, 33% and 10% health explosions, re-armed by OnUpgrade and
	/// ReviveTower.
	/// </summary>
	private bool damage66 = true;

	private bool damage33 = true;

	private bool damage0 = true;

	private bool upgrade_4A;
}
