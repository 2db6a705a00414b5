/*
 * Finds an enemy either in direct sight of this tower or through a chain of live RefractiveCrystal
 * towers, damages it and draws a light line along the route. SearchTarget must run before Attack:
 * it clears and rebuilds four paired lists, starts DFS from each crystal the tower can link to,
 * and picks the found enemy nearest the tower as lockTarget and selectId. Attack then reads those
 * lists, following parent indices where -1 means the tower itself. AttackPower adds a bonus for
 * same-named neighbours once upgrade3B is set by the Repack2 level 4 upgrade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpotlightCrystal : Tower
{
	public LayerMask towerLayerMask;
	private bool upgrade3B;
	public override float AttackPower
	{
		get
		{
			// Each other same-named tower in the square of radius 1 adds 20, counting at most
			// three, so up to 60; e.g. base 100, increase 10 and two neighbours give (100 + 10 +
			// 40) times the rate.
			int neighbourBonus = 0;
			if (this.upgrade3B)
			{
				List<Tower> towersBySquare = Singleton<MapTowerManager>.Instance.GetTowersBySquare(this.transform.position, 1);
				int neighbourCount = 0;
				foreach (Tower tower in towersBySquare)
				{
					if (tower.TowerData.towerName == this.TowerData.towerName && tower != this)
					{
						neighbourCount++;
						neighbourBonus += 20;
						if (neighbourCount >= 3)
						{
							break;
						}
					}
				}
			}
			return (this.TowerData.attackPower + this.attackPowerEncrease + neighbourBonus) * this.AttackPowerMulRate;
		}
	}

	public override IEnumerator Attack()
	{
		this.lockTarget.GetComponent<Enemy>().GainHp(-(int)this.AttackPower, true, false);
		// A parent of -1 means the tower saw the enemy itself; otherwise it is the index in
		// dfsVisList of the crystal that saw it.
		if (this.dfsListFromID[this.selectId] == -1)
		{
			Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, base.transform.position, this.dfsList[this.selectId].transform.position, 0f, 0.3f, 0.05f, 0.3f);
		}
		else
		{
			Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, this.dfsVisList[this.dfsListFromID[this.selectId]].transform.position, this.dfsList[this.selectId].transform.position, 0f, 0.3f, 0.05f, 0.3f);
			this.DFSVFX(this.dfsListFromID[this.selectId]);
		}
		this.AttackAnime();
		yield return null;
	}

	public void DFS(RefractiveCrystal node, int id)
	{
		// Once any branch has found an enemy, every later call returns at once, so only the first
		// branch that reaches an enemy supplies targets.
		if (this.breakFlag)
		{
			return;
		}
		Collider2D[] enemies = Physics2D.OverlapCircleAll(node.transform.position, node.AttackRange, this.TowerData.attackLayer);
		for (int i = 0; i < enemies.Length; i++)
		{
			if (!base.CheckHide(node.transform.position, enemies[i].transform.position))
			{
				this.breakFlag = true;
				this.dfsList.Add(enemies[i]);
				this.dfsListFromID.Add(id);
			}
		}
		if (!this.breakFlag)
		{
			foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowerByType("RefractiveCrystal"))
			{
				RefractiveCrystal crystal = tower.GetComponent<RefractiveCrystal>();
				// Two crystals link if they lie within the larger of their two ranges and nothing
				// hides one from the other; dfsVisList.Contains stops cycles between crystals.
				if (crystal.TowerActiveState != TowerActiveState.Death && crystal != null && !this.dfsVisList.Contains(crystal) && Vector2.Distance(crystal.transform.position, node.transform.position) <= Mathf.Max(crystal.AttackRange, node.AttackRange) && !base.CheckHide(node.transform.position, crystal.transform.position))
				{
					this.dfsVisList.Add(crystal);
					this.dfsVisListFromID.Add(id);
					this.DFS(crystal, this.dfsVisList.Count - 1);
					if (this.breakFlag)
					{
						return;
					}
				}
			}
		}
	}

	public void DFSVFX(int id)
	{
		// For the chain tower, A (0), B (1), DFSVFX(1) draws A to B, then DFSVFX(0) draws tower to
		// A and stops at -1.
		if (this.dfsVisListFromID[id] == -1)
		{
			Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, base.transform.position, this.dfsVisList[id].transform.position, 0f, 0.3f, 0.05f, 0.3f);
			return;
		}
		Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, this.dfsVisList[this.dfsVisListFromID[id]].transform.position, this.dfsVisList[id].transform.position, 0f, 0.3f, 0.05f, 0.3f);
		this.DFSVFX(this.dfsVisListFromID[id]);
	}

	public override void SearchTarget()
	{
		this.lockTarget = null;
		Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange, this.TowerData.attackLayer);
		this.breakFlag = false;
		this.dfsVisList.Clear();
		this.dfsVisListFromID.Clear();
		this.dfsList.Clear();
		this.dfsListFromID.Clear();
		for (int i = 0; i < enemies.Length; i++)
		{
			if (!base.CheckHide(base.transform.position, enemies[i].transform.position))
			{
				this.breakFlag = true;
				this.dfsList.Add(enemies[i]);
				this.dfsListFromID.Add(-1);
			}
		}
		if (!this.breakFlag)
		{
			foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowerByType("RefractiveCrystal"))
			{
				RefractiveCrystal crystal = tower.GetComponent<RefractiveCrystal>();
				if (crystal.TowerActiveState != TowerActiveState.Death && crystal != null && !this.dfsVisList.Contains(crystal) && Vector2.Distance(crystal.transform.position, base.transform.position) <= Mathf.Max(crystal.AttackRange, this.AttackRange) && !base.CheckHide(base.transform.position, crystal.transform.position))
				{
					this.dfsVisList.Add(crystal);
					this.dfsVisListFromID.Add(-1);
					this.DFS(crystal, this.dfsVisList.Count - 1);
				}
			}
		}
		// Distance is measured from the tower, not along the chain; with no enemy found,
		// lockTarget stays null and selectId stays -1.
		float minDistance = 999f;
		this.selectId = -1;
		for (int j = 0; j < this.dfsList.Count; j++)
		{
			Enemy enemy = this.dfsList[j].GetComponent<Enemy>();
			float distance = Vector2.Distance(base.transform.position, enemy.transform.position);
			if (distance < minDistance)
			{
				minDistance = distance;
				this.lockTarget = this.dfsList[j].transform;
				this.selectId = j;
			}
		}
		if (base.TargetExsit(this.lockTarget))
		{
			this.TowerActiveState = TowerActiveState.Attack;
		}
	}

	public override void OnUpgrade(int level, TowerRepackType repack)
	{
		if (repack == TowerRepackType.Repack2 && level == 4)
		{
			this.upgrade3B = true;
		}
	}

	public override void OnDegrade(int level, TowerRepackType repack)
	{
		if (repack == TowerRepackType.Repack2 && level == 4)
		{
			this.upgrade3B = false;
		}
	}

	/// <summary>
	/// Crystals reached, paired by index with dfsVisListFromID, which holds each crystal's parent
	/// index or -1.
	/// </summary>
	private List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();

	private List<int> dfsVisListFromID = new List<int>();

	/// <summary>
	/// Enemies found, paired with dfsListFromID.
	/// </summary>
	private List<Collider2D> dfsList = new List<Collider2D>();

	private List<int> dfsListFromID = new List<int>();

	private int selectId = -1;

	private bool breakFlag;
}
