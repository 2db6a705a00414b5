/*
 * Burn-applying tower that finds an enemy either directly in its own range or, failing that,
 * through a chain of RefractiveCrystal towers, then hits it with several combo strikes.
 * SearchTarget resets four shared lists and fills dfsList with reachable enemies. The parallel ID
 * lists record which relay crystal each enemy or crystal was reached from, with -1 meaning this
 * tower itself. DFS extends the search crystal by crystal and halts the whole walk through
 * breakFlag once any crystal sees an enemy. After a pick, DFSVFX draws the chosen path back to the
 * tower with line effects, and Attack re-runs SearchTarget between strikes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireCyrstal : Tower
{
    public LayerMask towerLayerMask;
    public TowerStateData_SO towerState;
    protected override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// Only BurnTime is scaled, by a Heatwave weather multiplier; every other element falls through
    /// to the base value.
    /// </summary>
    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        if (elementType == SpecialElementType.BurnTime)
        {
            float originValue = base.GetSpecialElementValue(elementType);
            float magRate = 1;
            // The checks run from Lv1 to Lv4 and each overwrites magRate, so if several levels are
            // present the highest one wins; with none the multiplier stays 1.
            if (HasState("Tower_Weather_Heatwave_Lv1"))
            {
                magRate = 1.15f;
            }
            if (HasState("Tower_Weather_Heatwave_Lv2"))
            {
                magRate = 1.3f;
            }
            if (HasState("Tower_Weather_Heatwave_Lv3"))
            {
                magRate = 1.45f;
            }
            if (HasState("Tower_Weather_Heatwave_Lv4"))
            {
                magRate = 1.6f;
            }
            // Example: a base burn time of 2 with Lv3 active gives 2 * 1.45 = 2.9 seconds.
            return originValue * magRate;
        }
        return base.GetSpecialElementValue(elementType);
    }
    /// <summary>
    /// Strikes ComboCount times, ComboTime seconds apart; the first strike uses the target already
    /// locked when the coroutine starts, and each later one searches again.
    /// </summary>
    public override IEnumerator Attack()
    {
        int cnt = ComboCount;
        while (cnt > 0)
        {
            if (lockTarget.GetComponent<Enemy>() != null)
            {
                Enemy enemy = lockTarget.GetComponent<Enemy>();
                // Burn length is the scaled BurnTime plus 0.1 seconds, so 2.9 becomes 3.0; damage
                // is AttackPower truncated to int and applied as a negative gain.
                enemy.AddState(enemyState, GetSpecialElementValue(SpecialElementType.BurnTime) + 0.1f);
                enemy.GainHp(-(int)AttackPower, true);
            }
            AttackAnime();
            yield return new WaitForSeconds(ComboTime);
            cnt--;
            // Stops after the last strike, or if the tower died during the wait, before searching
            // again.
            if (cnt <= 0 || TowerActiveState == TowerActiveState.Death) break;
            SearchTarget();
            // Set after SearchTarget, which switches to Attack when it finds a target, so the
            // tower is left in Cooldown between strikes.
            TowerActiveState = TowerActiveState.Cooldown;
            // Ends the combo early when the new search found nothing.
            if (!TargetExsit(lockTarget)) break;
        }
    }
    /// <summary>
    /// Relay crystals reached so far, in visit order; a crystal's index here is the id that other
    /// entries use to point at it.
    /// </summary>
    List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();
    /// <summary>
    /// Parallel to dfsVisList: for each crystal, the index of the crystal it was reached from, or
    /// -1 if it was reached straight from this tower.
    /// </summary>
    List<int> dfsVisListFromID = new List<int>();
    /// <summary>
    /// Candidate enemy colliders; dfsListFromID gives for each one the index in dfsVisList of the
    /// crystal that saw it, or -1 when this tower saw it directly.
    /// </summary>
    List<Collider2D> dfsList = new List<Collider2D>();
    List<int> dfsListFromID = new List<int>();
    /// <summary>
    /// Set as soon as any enemy is found; it halts further recursion, so only enemies from the
    /// first successful crystal end up in dfsList.
    /// </summary>
    bool breakFlag = false;

    /// <summary>
    /// Depth-first step from crystal node, whose index in dfsVisList is id. It first collects
    /// enemies in the node's own range, and only if none have been found anywhere yet does it try
    /// each unvisited live crystal linked to it.
    /// </summary>
    public void DFS(RefractiveCrystal node, int id)
    {
        if (breakFlag) return;
        Collider2D[] tempColliders;
        // Uses the node's own AttackRange, not this tower's.
        tempColliders = Physics2D.OverlapCircleAll(node.transform.position, node.AttackRange, TowerData.attackLayer);
        for (int i = 0; i < tempColliders.Length; i++)
        {
            if (CheckHide(node.transform.position, tempColliders[i].transform.position)) continue;
            dfsList.Add(tempColliders[i]);
            dfsListFromID.Add(id);
            breakFlag = true;
        }
        if (!breakFlag)
        {
            IReadOnlyList<Tower> towers = MapTowerManager.Instance.GetTowerByType("RefractiveCrystal");
            foreach (Tower tower in towers)
            {
                RefractiveCrystal crystal = tower.GetComponent<RefractiveCrystal>();
                // Two crystals count as linked when their distance is within the larger of their
                // two ranges; crystals already in dfsVisList are skipped, which keeps the walk
                // from looping.
                if (crystal.TowerActiveState == TowerActiveState.Death || crystal == null || dfsVisList.Contains(crystal) || Vector2.Distance(crystal.transform.position, node.transform.position) > Mathf.Max(crystal.AttackRange, node.AttackRange)) continue;
                if (CheckHide(node.transform.position, crystal.transform.position)) continue;
                dfsVisList.Add(crystal);
                dfsVisListFromID.Add(id);
                // The crystal just appended is last in the list, and its index becomes the parent
                // id for whatever it finds.
                DFS(crystal, dfsVisList.Count - 1);
                if (breakFlag) return;
            }
        }
    }
    /// <summary>
    /// Draws the relay path backwards from crystal id: a line from its parent crystal to it, then
    /// recursion on the parent until a crystal whose parent is -1, whose line starts at this tower.
    /// </summary>
    public void DFSVFX(int id)
    {
        if (dfsVisListFromID[id] == -1)
        {
            VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFX, transform.position, dfsVisList[id].transform.position, 0, 0.3f, 0.05f, 0.3f);
            return;
        }
        else
        {
            VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFX, dfsVisList[dfsVisListFromID[id]].transform.position, dfsVisList[id].transform.position, 0, 0.3f, 0.05f, 0.3f);
            DFSVFX(dfsVisListFromID[id]);
        }
    }
    /// <summary>
    /// Rebuilds the search state on every call, so results of an earlier search never carry into
    /// this one.
    /// </summary>
    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] tempColliders;
        tempColliders = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // Cleared before the direct scan so that the crystal walk runs only when no enemy is
        // directly visible.
        breakFlag = false;
        dfsVisList.Clear();
        dfsVisListFromID.Clear();
        dfsList.Clear();
        dfsListFromID.Clear();
        for (int i = 0; i < tempColliders.Length; i++)
        {
            // Enemies for which CheckHide returns true from this tower's position are left out.
            if (CheckHide(transform.position, tempColliders[i].transform.position)) continue;
            dfsList.Add(tempColliders[i]);
            dfsListFromID.Add(-1);
            breakFlag = true;
        }
        if (!breakFlag)
        {
            IReadOnlyList<Tower> towers = MapTowerManager.Instance.GetTowerByType("RefractiveCrystal");
            foreach (Tower tower in towers)
            {
                RefractiveCrystal crystal = tower.GetComponent<RefractiveCrystal>();
                // Same link rule as in DFS, measured from this tower with its own range.
                if (crystal.TowerActiveState == TowerActiveState.Death || crystal == null || dfsVisList.Contains(crystal) || Vector2.Distance(crystal.transform.position, transform.position) > Mathf.Max(crystal.AttackRange, AttackRange)) continue;
                if (CheckHide(transform.position, crystal.transform.position)) continue;
                dfsVisList.Add(crystal);
                dfsVisListFromID.Add(-1);
                // Once one crystal's branch has found an enemy, later crystals in this loop are
                // still appended, but their DFS returns at once, so dfsList holds only that
                // branch's enemies.
                DFS(crystal, dfsVisList.Count - 1);
            }
        }
        // targetHealth starts at -1 so that any enemy, whatever its health, can become the first
        // pick.
        int index = -1;
        int targetHealth = -1;
        bool foundWithoutState = false;
        for (int i = 0; i < dfsList.Count; i++)
        {
            Enemy enemy = dfsList[i].GetComponent<Enemy>();
            // Enemies not yet carrying the burn state win over burning ones, and within each group
            // the one with the most health is chosen. Example: A burning at 100, B not burning at
            // 50, C not burning at 80; A is picked first, B replaces it as the first unburnt
            // enemy, then C wins with 80 > 50.
            if (!enemy.HasState(enemyState.enemyStateName))
            {
                if (!foundWithoutState)
                {
                    foundWithoutState = true;
                    targetHealth = enemy.Health;
                    lockTarget = dfsList[i].transform;
                    index = i;
                }
                else
                {
                    if (enemy.Health > targetHealth)
                    {
                        targetHealth = enemy.Health;
                        lockTarget = dfsList[i].transform;
                        index = i;
                    }
                }
            }
            else if (enemy.Health > targetHealth && !foundWithoutState)
            {
                targetHealth = enemy.Health;
                lockTarget = dfsList[i].transform;
                index = i;
            }
        }
        // index points at the chosen entry of dfsList, so its from-ID tells whether the line
        // starts at the tower or at a relay crystal.
        if (TargetExsit(lockTarget))
        {
            if (dfsListFromID[index] == -1)
            {
                VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFX, transform.position, dfsList[index].transform.position, 0, 0.3f, 0.05f, 0.3f);
            }
            else
            {
                VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFX, dfsVisList[dfsListFromID[index]].transform.position, dfsList[index].transform.position, 0, 0.3f, 0.05f, 0.3f);
                // Example: tower → crystal 0 → crystal 1 → enemy gives dfsVisListFromID [-1, 0]
                // and a from-ID of 1 for the enemy; lines are drawn from crystal 1 to the enemy,
                // from crystal 0 to crystal 1, then from the tower to crystal 0.
                DFSVFX(dfsListFromID[index]);
            }
            // Reached only when a target exists; with none, lockTarget stays null and the state is
            // left unchanged.
            TowerActiveState = TowerActiveState.Attack;
        }
    }
}
