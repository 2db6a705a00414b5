/*
 * Per-level player economy: money, rock, tech level, kill count and the scene's sun towers.
 * OnLevelLoadedEvent resets everything, loads starting money and rock from the level data, finds
 * sun towers and reads the tech level from a SunTower. GainMoney and GainRock clamp the totals and
 * broadcast each change, and OnTechUpgradeEvent overwrites the tech level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelDataManager : Singleton<LevelDataManager>
{
	[Header("关卡数据")]
	private LevelData_SO levelData_SO = null;

	[Header("玩家动态数据")]
	private int money;

	private int rock;

	private int techLevel;

	private int enemyKillCount;

	private List<Tower> sunnyTowerList = new List<Tower>();

	public LevelData_SO LevelData_SO
	{
		get
		{
			return levelData_SO;
		}
		set
		{
			levelData_SO = value;
		}
	}

	public int Money
	{
		get
		{
			return money;
		}
		set
		{
			money = value;
		}
	}

	public int Rock
	{
		get
		{
			return rock;
		}
		set
		{
			rock = value;
		}
	}

	public int EnemyKillCount
	{
		get
		{
			return enemyKillCount;
		}
		set
		{
			enemyKillCount = value;
		}
	}

	public int TechLevel
	{
		get
		{
			return techLevel;
		}
		set
		{
			techLevel = value;
		}
	}

	private void Update()
	{
	}

	public void OnLevelStartEvent(LevelData_SO levelData)
	{
	}

	public void OnLevelLoadedEvent(LevelData_SO levelData)
	{
		ResetData();
		LevelData_SO = levelData;
		Money = levelData.playerStartMoney;
		Rock = levelData.playerStartRock;
		// Tech level comes from the last SunTower in the list. MiniSunTower levels are ignored,
		// and with no SunTower it stays at the 1 set by ResetData.
		RegisterSunnyTower();
		foreach (Tower sunnyTower in sunnyTowerList)
		{
			if (sunnyTower is SunTower)
			{
				TechLevel = sunnyTower.Level;
			}
		}
	}

	public void ResetData()
	{
		LevelData_SO = null;
		Money = 0;
		Rock = 0;
		enemyKillCount = 0;
		TechLevel = 1;
		sunnyTowerList = new List<Tower>();
	}

	public void OnTechUpgradeEvent(int level)
	{
		TechLevel = level;
	}

	/// <summary>
	/// Gains always apply; losses are skipped while wudi is set. The total is clamped to
	/// 0..1,000,000, so 300 money spending 500 ends at 0, and the new total is broadcast.
	/// </summary>
	public void GainMoney(int value)
	{
		if (value >= 0 || !Singleton<GameManager>.Instance.wudi)
		{
			Money = Mathf.Clamp(Money + value, 0, 1000000);
			LevelEventHander.CallMoneyUpdateEvent(Money);
		}
	}

	public void GainRock(int value)
	{
		if (value >= 0 || !Singleton<GameManager>.Instance.wudi)
		{
			// Same rule as GainMoney, with rock capped at 10,000.
			Rock = Mathf.Clamp(Rock + value, 0, 10000);
			LevelEventHander.CallRockUpdateEvent(Rock);
		}
	}

	/// <summary>
	/// SunTowers are added before MiniSunTowers, so index 0 is a SunTower whenever one exists.
	/// </summary>
	public void RegisterSunnyTower()
	{
		sunnyTowerList.Clear();
		foreach (SunTower sunTower in UnityEngine.Object.FindObjectsOfType<SunTower>())
		{
			sunnyTowerList.Add(sunTower);
		}
		foreach (MiniSunTower miniSunTower in UnityEngine.Object.FindObjectsOfType<MiniSunTower>())
		{
			sunnyTowerList.Add(miniSunTower);
		}
	}

	/// <summary>
	/// Rebuilds an empty list, then returns the first SunTower's position or, failing that, the
	/// first entry's. It needs at least one sun tower in the scene.
	/// </summary>
	public Vector3 GetMainSunnyTowerPosition()
	{
		if (sunnyTowerList == null || sunnyTowerList.Count == 0)
		{
			RegisterSunnyTower();
		}
		foreach (Tower sunnyTower in sunnyTowerList)
		{
			if (sunnyTower is SunTower)
			{
				return sunnyTower.transform.position;
			}
		}
		return sunnyTowerList[0].transform.position;
	}

	/// <summary>
	/// Returns the first tower in the Death state, else index 0. Unlike GetMainSunnyTowerPosition,
	/// it does not rebuild an empty list.
	/// </summary>
	public Vector3 GetDeathSunnyTowerPosition()
	{
		foreach (Tower sunnyTower in sunnyTowerList)
		{
			if (sunnyTower.TowerActiveState == TowerActiveState.Death)
			{
				return sunnyTower.transform.position;
			}
		}
		return sunnyTowerList[0].transform.position;
	}
}
