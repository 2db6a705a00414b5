/*
 * Burns one enemy at a time, found either in the crystal's own range or through a chain of living
 * refractive crystals. SearchTarget resets the shared lists and scans its own range, walking the
 * crystal network with DFS only when no unhidden enemy is there. It then prefers an enemy not yet
 * burning and draws beam lines back along the chain. Attack runs a combo of burn, damage and
 * self-damage, re-running SearchTarget between hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class TemporaryFireCyrstal : Tower
{
    public LayerMask towerLayerMask;
    public TowerStateData_SO towerState;
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The heatwave checks run from Lv1 to Lv4 and each later match overwrites upValue, so the
    /// highest level present wins: a base of 4 with Lv1 and Lv3 gives 4 × 1.45 = 5.8.
    /// </summary>
    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        if (elementType == SpecialElementType.BurnTime)
        {
            float originValue = base.GetSpecialElementValue(elementType);
            float upValue = 1;
            if (HasState("Tower_Weather_Heatwave_Lv1"))
            {
                upValue = 1.15f;
            }
            
            if (HasState("Tower_Weather_Heatwave_Lv2"))
            {
                upValue = 1.3f;
            }
            
            if (HasState("Tower_Weather_Heatwave_Lv3"))
            {
                upValue = 1.45f;
            }
            
            if (HasState("Tower_Weather_Heatwave_Lv4"))
            {
                upValue = 1.6f;
            }

            return originValue * upValue;
        }

        return base.GetSpecialElementValue(elementType);
    }

    public override IEnumerator Attack()
    {
        // A ComboCount of 3 gives three hits with two ComboTime waits; the loop stops early if the
        // tower dies or the re-searched target fails TargetExsit.
        int cnt = ComboCount;
        while (cnt > 0)
        {
            
            if (lockTarget.GetComponent<Enemy>() != null)
            {
                var enemy = lockTarget.GetComponent<Enemy>();
                enemy.AddState(enemyState, GetSpecialElementValue(SpecialElementType.BurnTime) + 0.1f);
                // AttackPower is truncated, so 12.9 deals 12, and each hit costs the crystal 10
                // health.
                enemy.GainHp(-(int)AttackPower);
                GainHp(-10, TowerDamageType.SelfDamage);
            }
            
            AttackAnime();
            if (--cnt == 0 || TowerActiveState == TowerActiveState.Death)
            {
                break;
            }

            yield return new WaitForSeconds(ComboTime);
            
            SearchTarget();
            // Overrides the Attack state SearchTarget may have just set.
            TowerActiveState = TowerActiveState.Cooldown;
            if (!TargetExsit(lockTarget))
            {
                break;
            }
        }
    }


    /// <summary>
    /// Visited crystals, and for each the dfsVisList index of the crystal it was reached from, or
    /// -1 when reached directly from this tower; these parent links are what DFSVFX follows.
    /// </summary>
    private List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();
    private List<int> dfsVisListFromID = new List<int>();
    /// <summary>
    /// Set when any unhidden enemy is recorded; every later DFS call then returns at once, so all
    /// dfsList entries share one source.
    /// </summary>
    private bool breakFlag = false;
    
    /// <summary>
    /// Candidate enemies; dfsListFromID holds the dfsVisList index of the crystal that saw each, or
    /// -1 for this tower.
    /// </summary>
    private List<Collider2D> dfsList = new List<Collider2D>();

    private List<int> dfsListFromID = new List<int>();
    /// <summary>
    /// Records every enemy in the node's range that passes CheckHide; if there are none, descends
    /// into each unvisited living crystal within the larger of the two ranges that also passes
    /// CheckHide, with the new crystal's index as parent.
    /// </summary>
    public void DFS(RefractiveCrystal node, int id)
    {
        if (breakFlag) return;
        Collider2D[] targets = Physics2D.OverlapCircleAll(node.transform.position, node.AttackRange, TowerData.attackLayer);
        foreach (var target in targets)
        {
            if (!CheckHide(node.transform.position, target.transform.position))
            {
                dfsList.Add(target);
                dfsListFromID.Add(id);
                breakFlag = true;
                
            }
        }

        if (!breakFlag)
        {
            var refractiveCrystals = Singleton<MapTowerManager>.Instance.GetTowerByType("RefractiveCrystal");
            foreach (var crystal in refractiveCrystals)
            {
                RefractiveCrystal crystalTmp = crystal.GetComponent<RefractiveCrystal>();
                if(crystalTmp.TowerActiveState == TowerActiveState.Death)
                    continue;
                if (crystalTmp != null && !dfsVisList.Contains(crystalTmp) &&
                    Vector2.Distance(crystalTmp.transform.position, node.transform.position) <= Mathf.Max(crystalTmp.AttackRange, node.AttackRange)
                    && !CheckHide(node.transform.position, crystalTmp.transform.position))
                {
                    dfsVisList.Add(crystalTmp);
                    dfsVisListFromID.Add(id);
                    DFS(crystalTmp, dfsVisList.Count - 1);
                    if (breakFlag)
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws parent-to-crystal lines up the chain: for tower→A(0, parent -1)→B(1, parent 0),
    /// DFSVFX(1) draws A→B, then DFSVFX(0) draws tower→A and stops.
    /// </summary>
    public void DFSVFX(int id)
    {
        if (dfsVisListFromID[id] == -1)
        {
            Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX,
                transform.position, dfsVisList[id].transform.position, 0, 0.3f, 0.05f,0.3f);
            return;
        }
        Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX,
            dfsVisList[dfsVisListFromID[id]].transform.position, dfsVisList[id].transform.position, 0, 0.3f, 0.05f, 0.3f);
        DFSVFX(dfsVisListFromID[id]);
    }
    
    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] targets = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        breakFlag = false;
        dfsVisList.Clear();
        dfsVisListFromID.Clear();
        dfsList.Clear();
        dfsListFromID.Clear();
        
        
        foreach (var target in targets)
        {
            if (!CheckHide(transform.position, target.transform.position))
            {
                dfsList.Add(target);
                dfsListFromID.Add(-1);
                breakFlag = true;
                
            }
        }

        // Crystals are tried only when nothing unhidden is in direct range; each top-level one
        // gets parent -1.
        if (!breakFlag)
        {
            var refractiveCrystals = Singleton<MapTowerManager>.Instance.GetTowerByType("RefractiveCrystal");
            foreach (var crystal in refractiveCrystals)
            {
                RefractiveCrystal crystalTmp = crystal.GetComponent<RefractiveCrystal>();
                if(crystalTmp.TowerActiveState == TowerActiveState.Death)
                    continue;
                if (crystalTmp != null && !dfsVisList.Contains(crystalTmp) &&
                    Vector2.Distance(crystalTmp.transform.position, transform.position) <= Mathf.Max(crystalTmp.AttackRange, AttackRange)
                    && !CheckHide(transform.position, crystalTmp.transform.position))
                {
                    dfsVisList.Add(crystalTmp);
                    dfsVisListFromID.Add(-1);
                    DFS(crystalTmp, dfsVisList.Count - 1);
                }
            }
        }

        // Takes the first enemy without enemyState; if all are burning, the loop ends on the last,
        // so [burning, burning] still locks the second.
        int id = -1;
        for (int i = 0; i < dfsList.Count; i++)
        {
            if (!dfsList[i].GetComponent<Enemy>().HasState(enemyState.enemyStateName))
            {
                lockTarget = dfsList[i].transform;
                id = i;
                break;
            }
            lockTarget = dfsList[i].transform;
            id = i;
        }

        if (TargetExsit(lockTarget))
        {
            // Beam lines and the Attack state come only with an unburned target.
            if (!lockTarget.GetComponent<Enemy>().HasState(enemyState.enemyStateName))
            {
                if (dfsListFromID[id] == -1)
                {
                    Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX,
                        transform.position, dfsList[id].transform.position, 0, 0.3f, 0.05f,0.3f);
                }
                else
                {
                    Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX,
                        dfsVisList[dfsListFromID[id]].transform.position, dfsList[id].transform.position, 0, 0.3f, 0.05f, 0.3f);
                    DFSVFX(dfsListFromID[id]);
                }
                TowerActiveState = TowerActiveState.Attack;
            }
        }
    }
}
