/*
 * Holds level-wide environment modifiers: sun tower restrictions, cost and cooldown rates,
 * environment states given to towers and enemies, and lightning. ResetData on level load restores
 * the defaults. The add and remove state methods push a state to the objects present now and keep
 * it listed, so the Refresh methods can give it to a single tower or enemy later. EnableLightning
 * arms a countdown that Update runs, starting SetThunder volleys until DiabaleLightning clears the
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelBuffManager : Singleton<LevelBuffManager>
{
	[Header("环境状态")]
	private List<TowerStateData_SO> towerEnvironmentStateList = new List<TowerStateData_SO>();

	private List<EnemyStateData_SO> enemyEnvironmentStateList = new List<EnemyStateData_SO>();

	[Header("日光塔")]
	public TechLevel maxSunTowerLevel;

	public bool fragialSunTower;

	public bool poorSunTower;

	public bool noHealSunTower;

	public bool noDamageSunTower;

	[Header("游戏环境")]
	public float moneyCostRate;

	public float rockCostRate;

	public float towerCDRate;

	private bool useLightning;

	private float lightningTime;

	private float lightningDamage;

	private int lightningCount;

	/// <summary>
	/// Seconds until the next volley; Update lowers it each frame while lightning is on.
	/// </summary>
	private float lightningCounter;

	/// <summary>
	/// Seconds until the thunderDamage sound may play again; it is set to 10 after the sound plays.
	/// </summary>
	private float lightningAudioCounter;

	public List<TowerStateData_SO> TowerEnvironmentStateList
	{
		get
		{
			return towerEnvironmentStateList;
		}
		set
		{
			towerEnvironmentStateList = value;
		}
	}

	public List<EnemyStateData_SO> EnemyEnvironmentStateList
	{
		get
		{
			return enemyEnvironmentStateList;
		}
		set
		{
			enemyEnvironmentStateList = value;
		}
	}

	/// <summary>
	/// When the counter drops below zero, a volley starts and the counter is increased, not set, by
	/// 60-100% of lightningTime, so any overshoot carries over. Example: lightningTime 10, counter
	/// -0.02 and a roll of 0.8 give 7.98.
	/// </summary>
	private void Update()
	{
		if (!useLightning)
		{
			return;
		}
		lightningCounter -= Time.deltaTime;
		lightningAudioCounter -= Time.deltaTime;
		if (lightningCounter < 0f)
		{
			StartCoroutine(SetThunder());
			lightningCounter += lightningTime * Random.Range(0.6f, 1f);
		}
	}

	/// <summary>
	/// Runs up to lightningCount strikes, each followed by a 0.1-0.2 s wait. It stops early once
	/// useLightning is false after a wait. Each strike picks a random tower inside the map area as
	/// its target.
	/// </summary>
	public IEnumerator SetThunder()
	{
		for (int comboCount = lightningCount; comboCount > 0; comboCount--)
		{
			List<Tower> allTowerList = new List<Tower>();
			foreach (KeyValuePair<string, List<Tower>> mapTower in Singleton<MapTowerManager>.Instance.MapTowers)
			{
				foreach (Tower tower in mapTower.Value)
				{
					if (Singleton<MapDataManager>.Instance.CheckIsInMap(Singleton<MapDataManager>.Instance.WorldToArrayPos(tower.transform.position).y, Singleton<MapDataManager>.Instance.WorldToArrayPos(tower.transform.position).x, true))
					{
						allTowerList.Add(tower);
					}
				}
			}
			// With no tower in the map, the strike is spent waiting but still counts toward
			// lightningCount.
			if (allTowerList.Count <= 0)
			{
				yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
				if (useLightning)
				{
					continue;
				}
				break;
			}
			Vector2 setPos = allTowerList[Random.Range(0, allTowerList.Count)].transform.position;
			// The first live LightningRod or EarthTower found within square range 2 of the chosen
			// tower pulls the strike to its own position.
			foreach (Tower aroundTower in Singleton<MapTowerManager>.Instance.GetTowersBySquare(setPos, 2))
			{
				if ((aroundTower.TowerData.towerName == "LightningRod" || aroundTower.TowerData.towerName == "EarthTower") && aroundTower.TowerActiveState != TowerActiveState.Death)
				{
					setPos = aroundTower.transform.position;
					break;
				}
			}
			float distance = 1.5f;
			Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.thunder, setPos, Vector2.right);
			Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, setPos, distance);
			// The damage sound plays at most once per 10 seconds. The plain thunder sound, flash
			// and shake happen on every strike.
			if (lightningAudioCounter < 0f)
			{
				lightningAudioCounter = 10f;
				Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.thunderDamage);
			}
			Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.thunder);
			Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorVeryLight, 0.05f);
			Singleton<ScreenVFXManager>.Instance.ShakeScreen(0.5f, 0.03f);
			// Towers within range 1 of the strike take lightningDamage, truncated to int (12.7
			// becomes 12), as electric damage. A tower is spared when a live LightningRod or
			// EarthTower lies within range 2 of it.
			foreach (Tower bombTower in Singleton<MapTowerManager>.Instance.GetTowersBySquare(setPos, 1))
			{
				List<Tower> nearTowers = Singleton<MapTowerManager>.Instance.GetTowersBySquare(bombTower.transform.position, 2);
				bool canDamage = false;
				foreach (Tower nearTower in nearTowers)
				{
					if ((nearTower.TowerData.towerName == "LightningRod" || nearTower.TowerData.towerName == "EarthTower") && nearTower.TowerActiveState != TowerActiveState.Death)
					{
						canDamage = true;
						break;
					}
				}
				if (!canDamage)
				{
					bombTower.GainHp(-(int)lightningDamage, TowerDamageType.Eletric, null);
				}
			}
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
			if (useLightning)
			{
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Only restores defaults; the level data is not read here.
	/// </summary>
	public void OnLevelLoadedEvent(LevelData_SO levelData)
	{
		ResetData();
	}

	public void ResetData()
	{
		// Sun tower cap returns to Purple, restrictions are cleared, and the money, rock and
		// cooldown rates return to 1.
		maxSunTowerLevel = TechLevel.Purple;
		fragialSunTower = false;
		poorSunTower = false;
		noHealSunTower = false;
		noDamageSunTower = false;
		moneyCostRate = 1f;
		rockCostRate = 1f;
		towerCDRate = 1f;
		TowerEnvironmentStateList = new List<TowerStateData_SO>();
		EnemyEnvironmentStateList = new List<EnemyStateData_SO>();
	}

	/// <summary>
	/// Null is ignored. The state is listed even if already present. Only towers whose cell passes
	/// CheckIsInMap (array y, then x) receive it now.
	/// </summary>
	public void AddTowerState(TowerStateData_SO towerState)
	{
		if (towerState != null)
		{
			TowerEnvironmentStateList.Add(towerState);
			foreach (Tower tower in Object.FindObjectsOfType<Tower>())
			{
				if (Singleton<MapDataManager>.Instance.CheckIsInMap(Singleton<MapDataManager>.Instance.WorldToArrayPos(tower.transform.position).y, Singleton<MapDataManager>.Instance.WorldToArrayPos(tower.transform.position).x, true))
				{
					tower.AddState(towerState, -1f);
				}
			}
		}
	}

	/// <summary>
	/// Acts only on listed states. It removes one listed copy and calls RemoveState on every Tower
	/// found, inside the map area or not.
	/// </summary>
	public void RemoveTowerState(TowerStateData_SO towerState)
	{
		if (towerState != null && TowerEnvironmentStateList.Contains(towerState))
		{
			TowerEnvironmentStateList.Remove(towerState);
			foreach (Tower tower in Object.FindObjectsOfType<Tower>())
			{
				tower.RemoveState(towerState);
			}
		}
	}

	/// <summary>
	/// Unlike towers, every enemy found receives the state, whatever its position.
	/// </summary>
	public void AddEnemyState(EnemyStateData_SO enemyState)
	{
		if (enemyState != null)
		{
			EnemyEnvironmentStateList.Add(enemyState);
			Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
			for (int i = 0; i < enemies.Length; i++)
			{
				enemies[i].AddState(enemyState, -1f);
			}
		}
	}

	public void RemoveEnemyState(EnemyStateData_SO enemyState)
	{
		if (enemyState != null && EnemyEnvironmentStateList.Contains(enemyState))
		{
			EnemyEnvironmentStateList.Remove(enemyState);
			Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
			for (int i = 0; i < enemies.Length; i++)
			{
				enemies[i].RemoveState(enemyState);
			}
		}
	}

	/// <summary>
	/// Gives one tower every listed environment state, using the same -1f duration as
	/// AddTowerState.
	/// </summary>
	public void RefreshTowerState(Tower tower)
	{
		foreach (TowerStateData_SO towerEnvironmentState in TowerEnvironmentStateList)
		{
			tower.AddState(towerEnvironmentState, -1f);
		}
	}

	public void RefreshEnemyState(Enemy enemy)
	{
		foreach (EnemyStateData_SO enemyEnvironmentState in EnemyEnvironmentStateList)
		{
			enemy.AddState(enemyEnvironmentState, -1f);
		}
	}

	/// <summary>
	/// Calling again overwrites the settings and restarts the countdown. The first volley comes
	/// after 60-100% of lightningTime, e.g. 6 to 10 s for 10.
	/// </summary>
	public void EnableLightning(float lightningDamage, float lightningTime, int lightningCount)
	{
		useLightning = true;
		this.lightningDamage = lightningDamage;
		this.lightningTime = lightningTime;
		this.lightningCount = lightningCount;
		lightningCounter = lightningTime * Random.Range(0.6f, 1f);
	}

	/// <summary>
	/// Stops new volleys from Update. A running SetThunder ends after its current strike's wait.
	/// </summary>
	public void DiabaleLightning()
	{
		useLightning = false;
	}
}
