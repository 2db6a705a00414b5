/*
 * Heals the most damaged healable tower it can reach, either in its own range or through a chain
 * of living refractive crystals. SearchTarget resets the lists and scans its own range, walking
 * crystals with DFS only if nothing qualifies there. It then locks the lowest health fraction and
 * draws beam lines back along the chain. Each Attack heals once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TemporaryHealCrystal : Tower
{
    public LayerMask towerLayerMask;

    public override IEnumerator Attack()
    {
        // Heals by HealPower truncated to int and costs the crystal 1 health per heal; it yields
        // one frame so it can run as a coroutine.
        lockTarget.GetComponent<Tower>()
            .GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
        GainHp(-1, TowerDamageType.SelfDamage); 
        AttackAnime();
        yield return null;
    }

    /// <summary>
    /// Visited crystals with parent indices (-1 means reached from this tower), plus the candidate
    /// towers and the crystal index that saw each; DFSVFX walks the parent links.
    /// </summary>
    private List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();
    private List<int> dfsVisListFromID = new List<int>();
    /// <summary>
    /// Once set, later DFS calls return immediately, so every candidate comes from one source.
    /// </summary>
    private bool breakFlag = false;

    private List<Collider2D> dfsList = new List<Collider2D>();

    private List<int> dfsListFromID = new List<int>();

    public void DFS(RefractiveCrystal node, int id)
    {
        if (breakFlag) return;
        Collider2D[] targets = Physics2D.OverlapCircleAll(node.transform.position, node.AttackRange, TowerData.attackLayer);
        foreach (var target in targets)
        {
            Tower tower = target.GetComponent<Tower>();
            // The float cast keeps the fraction: 30 of 40 gives 0.75 instead of integer 0.
            // Full-health towers are skipped and do not set breakFlag.
            float rate = (float)tower.Health / tower.MaxHealth;
            if(rate >= 1)
                continue;
            // Only towers marked canBeHeal that pass CheckHide from the node count; finding one
            // stops the walk.
            if (tower.TowerData.canBeHeal && !CheckHide(node.transform.position, target.transform.position))
            {
                if (rate < 1)
                {
                    breakFlag = true;
                }
                dfsList.Add(target);
                dfsListFromID.Add(id);
            }
        }

        // Descends into unvisited living crystals within the larger of the two ranges, passing the
        // new crystal's index as parent.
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
    /// Draws each parent-to-crystal line recursively until a crystal with parent -1, whose line
    /// starts at this tower.
    /// </summary>
    public void DFSVFX(int id)
    {
        if (dfsVisListFromID[id] == -1)
        {
            Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX,
                transform.position, dfsVisList[id].transform.position, 0, 0.3f, 0.05f, 0.3f);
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
        // Lists are cleared each search because their indices only link within one traversal.
        breakFlag = false;
        dfsVisList.Clear();
        dfsVisListFromID.Clear();
        dfsList.Clear();
        dfsListFromID.Clear();

        foreach (var target in targets)
        {
            Tower tower = target.GetComponent<Tower>();
            float rate = (float)tower.Health / tower.MaxHealth;
            if(rate >= 1)
                continue;
            if (tower.TowerData.canBeHeal && !CheckHide(transform.position, target.transform.position))
            {
                if (rate < 1)
                {
                    breakFlag = true;
                }
                dfsList.Add(target);
                dfsListFromID.Add(-1);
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
                    Vector2.Distance(crystalTmp.transform.position, transform.position) <= Mathf.Max(crystalTmp.AttackRange, AttackRange)
                    && !CheckHide(transform.position, crystalTmp.transform.position))
                {
                    dfsVisList.Add(crystalTmp);
                    dfsVisListFromID.Add(-1);
                    DFS(crystalTmp, dfsVisList.Count - 1);
                }
            }
        }

        // Starting minHealth at 1 with a strict < picks the lowest fraction and keeps the earliest
        // on ties: towers at 0.8, 0.5, 0.5 select the first 0.5. With no candidate, lockTarget
        // stays null.
        float minHealth = 1;
        int id = -1;
        for (int i = 0; i < dfsList.Count; i++)
        {
            Tower tower = dfsList[i].GetComponent<Tower>();
            if (tower.Health != tower.MaxHealth && tower.TowerData.canBeHeal)
            {
                var percent = (float)tower.Health / tower.MaxHealth;
                if (percent < minHealth)
                {
                    lockTarget = dfsList[i].transform;
                    minHealth = percent;
                    id = i;
                }
            }
        }

        // A -1 source draws one line from this tower; otherwise the line starts at the seeing
        // crystal and DFSVFX traces back to the tower.
        if (TargetExsit(lockTarget))
        {
            if (dfsListFromID[id] == -1)
            {
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX,
                    transform.position, dfsList[id].transform.position, 0, 0.3f, 0.05f, 0.3f);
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
