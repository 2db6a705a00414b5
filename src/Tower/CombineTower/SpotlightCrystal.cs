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
			int num = 0;
			if (this.upgrade3B)
			{
				List<Tower> towersBySquare = Singleton<MapTowerManager>.Instance.GetTowersBySquare(this.transform.position, 1);
				int num2 = 0;
				foreach (Tower tower in towersBySquare)
				{
					if (tower.TowerData.towerName == this.TowerData.towerName && tower != this)
					{
						num2++;
						num += 20;
						if (num2 >= 3)
						{
							break;
						}
					}
				}
			}
			return (this.TowerData.attackPower + (float)this.attackPowerEncrease + (float)num) * this.AttackPowerMulRate;
		}
	}

	public override IEnumerator Attack()
	{
		this.lockTarget.GetComponent<Enemy>().GainHp(-(int)this.AttackPower, true, false);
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
		yield break;
	}

	public void DFS(RefractiveCrystal node, int id)
	{
		if (this.breakFlag)
		{
			return;
		}
		Collider2D[] array = Physics2D.OverlapCircleAll(node.transform.position, node.AttackRange, (int)this.TowerData.attackLayer);
		for (int i = 0; i < array.Length; i++)
		{
			if (!base.CheckHide(node.transform.position, array[i].transform.position))
			{
				this.breakFlag = true;
				this.dfsList.Add(array[i]);
				this.dfsListFromID.Add(id);
			}
		}
		if (!this.breakFlag)
		{
			foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowerByType("RefractiveCrystal"))
			{
				RefractiveCrystal component = tower.GetComponent<RefractiveCrystal>();
				if (component.TowerActiveState != TowerActiveState.Death && !(component == null) && !this.dfsVisList.Contains(component) && Vector2.Distance(component.transform.position, node.transform.position) <= Mathf.Max(component.AttackRange, node.AttackRange) && !base.CheckHide(node.transform.position, component.transform.position))
				{
					this.dfsVisList.Add(component);
					this.dfsVisListFromID.Add(id);
					this.DFS(component, this.dfsVisList.Count - 1);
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
		Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, this.AttackRange, (int)this.TowerData.attackLayer);
		this.breakFlag = false;
		this.dfsVisList.Clear();
		this.dfsVisListFromID.Clear();
		this.dfsList.Clear();
		this.dfsListFromID.Clear();
		for (int i = 0; i < array.Length; i++)
		{
			if (!base.CheckHide(base.transform.position, array[i].transform.position))
			{
				this.breakFlag = true;
				this.dfsList.Add(array[i]);
				this.dfsListFromID.Add(-1);
			}
		}
		if (!this.breakFlag)
		{
			foreach (Tower tower in Singleton<MapTowerManager>.Instance.GetTowerByType("RefractiveCrystal"))
			{
				RefractiveCrystal component = tower.GetComponent<RefractiveCrystal>();
				if (component.TowerActiveState != TowerActiveState.Death && !(component == null) && !this.dfsVisList.Contains(component) && Vector2.Distance(component.transform.position, base.transform.position) <= Mathf.Max(component.AttackRange, this.AttackRange) && !base.CheckHide(base.transform.position, component.transform.position))
				{
					this.dfsVisList.Add(component);
					this.dfsVisListFromID.Add(-1);
					this.DFS(component, this.dfsVisList.Count - 1);
				}
			}
		}
		float num = 999f;
		this.selectId = -1;
		for (int j = 0; j < this.dfsList.Count; j++)
		{
			Enemy component2 = this.dfsList[j].GetComponent<Enemy>();
			float num2 = Vector2.Distance(base.transform.position, component2.transform.position);
			if (num2 < num)
			{
				num = num2;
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

	private List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();

	private List<int> dfsVisListFromID = new List<int>();

	private List<Collider2D> dfsList = new List<Collider2D>();

	private List<int> dfsListFromID = new List<int>();

	private int selectId = -1;

	private bool breakFlag;
}
