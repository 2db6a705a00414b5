/*
 * Uses the same search as ReviveCrystal: dead revivable towers are found in its own range or
 * through chains of live RefractiveCrystals, and the nearest is revived. Unlike ReviveCrystal, its
 * Attack costs no health. Each SearchTarget clears and refills the lists, locks the closest
 * candidate that is not SunTower, draws lines from this tower along the chain to it, and then sets
 * the Attack state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ReviveCrystalEX : Tower
{
    public LayerMask towerLayerMask; // 设置哪些层上的物体是塔

    /// <summary>
    /// dfsVisListFromID[i] is the dfsVisList index of the crystal that reached crystal i, or -1
    /// when this tower reached it directly.
    /// </summary>
    private List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();
    private List<int> dfsVisListFromID = new List<int>();

    /// <summary>
    /// dfsListFromID[i] is the index of the crystal whose range found candidate i, or -1 for this
    /// tower's own range.
    /// </summary>
    private List<Collider2D> dfsList = new List<Collider2D>();
    private List<int> dfsListFromID = new List<int>();

    private bool breakFlag = false;

    protected override void Awake()
    {
        base.Awake();
        attackCooldown = AttackTime / 2;
    }

    public override IEnumerator Attack()
    {
        // Revives whatever SearchTarget locked, with no health cost.
        lockTarget.GetComponent<Tower>().ReviveTower();
        AttackAnime();
        yield return null;
    }

    /// <summary>
    /// Recursive step: id is the node's own index in dfsVisList, stored with every dead tower the
    /// node finds so the line can be traced back through it.
    /// </summary>
    public void DFS(RefractiveCrystal node, int id)
    {
        // 使用OverlapCircle检查节点周围
        Collider2D[] colliders =
            Physics2D.OverlapCircleAll(node.transform.position,
            node.AttackRange, TowerData.attackLayer);

        foreach (var collider in colliders)
        {
            Tower tower = collider.GetComponent<Tower>();
            if (tower.TowerActiveState == TowerActiveState.Death && tower.TowerData.canBeRevive
                && !CheckHide(node.transform.position, collider.transform.position))
            {
                dfsList.Add(collider);
                dfsListFromID.Add(id);
            }
        }
        if (breakFlag)
            return;
        foreach (var item in MapTowerManager.Instance.GetTowerByType("RefractiveCrystal"))
        {
            RefractiveCrystal crystal = item.GetComponent<RefractiveCrystal>();
            if (crystal.TowerActiveState == TowerActiveState.Death)
                continue;
            // Two crystals link when the larger of their two ranges covers the distance and
            // CheckHide returns false; Contains skips crystals already reached.
            if (crystal != null
                && !dfsVisList.Contains(crystal)
                && Vector2.Distance(crystal.transform.position, node.transform.position) <= Mathf.Max(crystal.AttackRange, node.AttackRange)
                && !CheckHide(node.transform.position, crystal.transform.position)
                )
            {
                dfsVisList.Add(crystal);
                dfsVisListFromID.Add(id);
                // Passing Count - 1 hands the recursion the index just assigned, before any deeper
                // crystal is appended.
                DFS(crystal, dfsVisList.Count - 1);

                if (breakFlag)
                    return;
            }
        }
    }

    /// <summary>
    /// Draws the chain from crystal id back to this tower. Example: for a candidate seen by crystal
    /// 2, whose parent is 0, whose parent is -1, SearchTarget draws 2 to the target, then this
    /// draws 0 to 2 and this tower to 0.
    /// </summary>
    public void DFSVFX(int id)
    {
        if (dfsVisListFromID[id] == -1)
        {
            VFXManager.Instance.
                      InitLineVFX(VFXManager.Instance.VFXData.lineVFX,
                      transform.position, dfsVisList[id].transform.position);
            return;
        }

        VFXManager.Instance.
                      InitLineVFX(VFXManager.Instance.VFXData.lineVFX,
                      dfsVisList[dfsVisListFromID[id]].transform.position,
                      dfsVisList[id].transform.position);
        DFSVFX(dfsVisListFromID[id]);
    }

    /// <summary>
    /// 搜索攻击目标
    /// </summary>
    public override void SearchTarget()
    {
        breakFlag = false;
        lockTarget = null;

        Collider2D[] collider2Ds =
            Physics2D.OverlapCircleAll(transform.position,
            AttackRange, TowerData.attackLayer);
        // Clearing first means every index in the FromID lists refers to this search only.
        dfsVisList.Clear();
        dfsVisListFromID.Clear();

        dfsList.Clear();
        dfsListFromID.Clear();

        for (int i = 0; i < collider2Ds.Length; i++)
        {
            var nowTarget = collider2Ds[i].GetComponent<Tower>();
            if (nowTarget.TowerActiveState == TowerActiveState.Death && nowTarget.TowerData.canBeRevive
                && !CheckHide(transform.position, nowTarget.transform.position))
            {
                dfsList.Add(collider2Ds[i]);
                dfsListFromID.Add(-1);
            }
        }
        if (!breakFlag)
            foreach (var item in MapTowerManager.Instance.GetTowerByType("RefractiveCrystal"))
            {
                RefractiveCrystal crystal = item.GetComponent<RefractiveCrystal>();
                if (crystal.TowerActiveState == TowerActiveState.Death)
                    continue;
                if (crystal != null
                    && !dfsVisList.Contains(crystal)
                    && Vector2.Distance(crystal.transform.position, transform.position) <= Mathf.Max(crystal.AttackRange, AttackRange)
                    && !CheckHide(transform.position, crystal.transform.position)
                    )
                {
                    // Starts a chain from each live crystal this tower links to; a crystal already
                    // reached through an earlier chain is skipped.
                    dfsVisList.Add(crystal);
                    dfsVisListFromID.Add(-1);
                    DFS(crystal, dfsVisList.Count - 1);
                }
            }

        // Closeness is measured from this tower, not along the chain. With <=, the last of several
        // equally near entries wins, and 999 caps the accepted distance.
        var dis = 999f;
        int targetIndex = -1;
        for (int i = 0; i < dfsList.Count; i++)
        {
            var target = dfsList[i].GetComponent<Tower>();
            if (target.TowerActiveState == TowerActiveState.Death && target.TowerData.canBeRevive
                && target.TowerData.towerName != "SunTower")
            {
                var newDis = Vector2.Distance(transform.position, target.transform.position);
                if (newDis <= dis)
                {
                    dis = newDis;
                    lockTarget = dfsList[i].transform;
                    targetIndex = i;
                }
            }
        }

        // Once a target is locked, targetIndex points at its dfsList entry.
        if (TargetExsit(lockTarget))
        {
            if (dfsListFromID[targetIndex] == -1)
            {
                VFXManager.Instance.
                      InitLineVFX(VFXManager.Instance.VFXData.lineVFX,
                      transform.position, dfsList[targetIndex].transform.position);
            }
            else
            {
                VFXManager.Instance.
                      InitLineVFX(VFXManager.Instance.VFXData.lineVFX,
                      dfsVisList[dfsListFromID[targetIndex]].transform.position,
                      dfsList[targetIndex].transform.position);
                DFSVFX(dfsListFromID[targetIndex]);
            }
            TowerActiveState = TowerActiveState.Attack;
        }


    }
}
