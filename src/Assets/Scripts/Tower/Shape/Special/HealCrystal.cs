/*
 * Healing tower that regenerates a little each second and heals the most damaged reachable tower,
 * reaching past its own range through chains of RefractiveCrystal towers. SearchTarget clears the
 * shared lists and gathers healable damaged towers directly in range. Only if there are none does
 * DFS walk linked crystals depth-first until one of them sees such a tower. The parallel from-ID
 * lists record how each entry was reached, so DFSVFX can draw the path back. Attack then heals the
 * locked target once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealCrystal : Tower
{
    /// <summary>
    /// Relay crystals in visit order; the next list holds each one's parent index, or -1 when it
    /// was reached from this tower.
    /// </summary>
    List<RefractiveCrystal> dfsVisList = new List<RefractiveCrystal>();
    List<int> dfsVisListFromID = new List<int>();
    /// <summary>
    /// Candidate towers, with the index of the crystal that saw them, where -1 means this tower.
    /// </summary>
    List<Collider2D> dfsList = new List<Collider2D>();
    List<int> dfsListFromID = new List<int>();
    /// <summary>
    /// Seconds until the next regeneration tick.
    /// </summary>
    float timeCount = 1;
    bool breakFlag = false;
    protected override void Update()
    {
        timeCount -= Time.deltaTime;
        if (timeCount <= 0)
        {
            // Adding 1 keeps the overshoot, so ticks stay one second apart on average.
            timeCount++;
            int hp = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
            // A HealthRecover of zero skips the call entirely.
            if (hp != 0)
            {
                GainHp(hp, TowerDamageType.SelfDamage);
            }
        }
        base.Update();
    }
    public override IEnumerator Attack()
    {
        // Heals the locked target by HealPower, truncated to int.
        lockTarget.GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
        AttackAnime();
        yield return null;
    }
    /// <summary>
    /// From crystal node at index id, collects towers in its own range that are below full health
    /// and allowed to be healed. Only if nothing has been found anywhere yet does it recurse into
    /// unvisited live crystals within the larger of the two ranges.
    /// </summary>
    public void DFS(RefractiveCrystal node, int id)
    {
        if (breakFlag) return;
        Collider2D[] tempColliders;
        tempColliders = Physics2D.OverlapCircleAll(node.transform.position, node.AttackRange, TowerData.attackLayer);
        for (int i = 0; i < tempColliders.Length; i++)
        {
            Tower tempTower = tempColliders[i].GetComponent<Tower>();
            // The float cast keeps the ratio fractional, so 30 of 100 gives 0.3 rather than 0.
            float hpRate = (float)tempTower.Health / tempTower.MaxHealth;
            if (hpRate >= 1f || !tempTower.TowerData.canBeHeal) continue;
            if (CheckHide(node.transform.position, tempColliders[i].transform.position)) continue;
            if (hpRate < 1f)
            {
                breakFlag = true;
            }
            dfsList.Add(tempColliders[i]);
            dfsListFromID.Add(id);
        }
        if (!breakFlag)
        {
            IReadOnlyList<Tower> towers = MapTowerManager.Instance.GetTowerByType("RefractiveCrystal");
            foreach (Tower tower in towers)
            {
                RefractiveCrystal crystal = tower.GetComponent<RefractiveCrystal>();
                // Picks the larger range by hand; crystals already visited are skipped, so the
                // walk cannot loop.
                if (crystal.TowerActiveState == TowerActiveState.Death || crystal == null || dfsVisList.Contains(crystal) || Vector2.Distance(crystal.transform.position, node.transform.position) >
                    (crystal.AttackRange > node.AttackRange ? crystal.AttackRange : node.AttackRange)) continue;
                if (CheckHide(node.transform.position, crystal.transform.position)) continue;
                dfsVisList.Add(crystal);
                dfsVisListFromID.Add(id);
                // The new crystal's index becomes the parent id for anything it finds, and a hit
                // ends the walk.
                DFS(crystal, dfsVisList.Count - 1);
                if (breakFlag) return;
            }
        }
    }
    /// <summary>
    /// Draws one line per hop from crystal id back through its parents until it reaches the one
    /// whose parent is -1, which is joined to this tower.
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
    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] tempColliders;
        tempColliders = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // Cleared before the direct scan so that the relay walk runs only when no damaged tower is
        // directly in range.
        breakFlag = false;
        dfsVisList.Clear();
        dfsVisListFromID.Clear();
        dfsList.Clear();
        dfsListFromID.Clear();
        for (int i = 0; i < tempColliders.Length; i++)
        {
            Tower tempTower = tempColliders[i].GetComponent<Tower>();
            float hpRate = (float)tempTower.Health / tempTower.MaxHealth;
            if (hpRate >= 1f || !tempTower.TowerData.canBeHeal) continue;
            if (CheckHide(transform.position, tempColliders[i].transform.position)) continue;
            if (hpRate < 1f)
            {
                breakFlag = true;
            }
            dfsList.Add(tempColliders[i]);
            dfsListFromID.Add(-1);
        }
        if (!breakFlag)
        {
            IReadOnlyList<Tower> towers = MapTowerManager.Instance.GetTowerByType("RefractiveCrystal");
            foreach (Tower tower in towers)
            {
                RefractiveCrystal crystal = tower.GetComponent<RefractiveCrystal>();
                if (crystal.TowerActiveState == TowerActiveState.Death || crystal == null || dfsVisList.Contains(crystal) || Vector2.Distance(crystal.transform.position, transform.position) > (crystal.AttackRange > AttackRange ? crystal.AttackRange : AttackRange)) continue;
                if (CheckHide(transform.position, crystal.transform.position)) continue;
                dfsVisList.Add(crystal);
                dfsVisListFromID.Add(-1);
                // Once a branch has found a target, later crystals are still appended here, but
                // their DFS returns immediately.
                DFS(crystal, dfsVisList.Count - 1);
            }
        }
        // Starting at 1 means only towers strictly below full health can win. Example: 30/100 and
        // 50/200 give 0.3 and 0.25, so the second is chosen.
        float minHpRate = 1f;
        int index = -1;
        for (int i = 0; i < dfsList.Count; i++)
        {
            Tower tempTower = dfsList[i].GetComponent<Tower>();
            if (tempTower.Health == tempTower.MaxHealth || !tempTower.TowerData.canBeHeal) continue;
            float hpRate = (float)tempTower.Health / tempTower.MaxHealth;
            if (hpRate < minHpRate)
            {
                lockTarget = dfsList[i].transform;
                minHpRate = hpRate;
                index = i;
            }
        }
        // With no candidate, lockTarget stays null and no lines or Attack state are set; otherwise
        // the line starts at this tower or at the relay crystal that saw the target.
        if (TargetExsit(lockTarget))
        {
            if (dfsListFromID[index] == -1)
            {
                VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFX, transform.position, dfsList[index].transform.position, 0, 0.3f, 0.05f, 0.3f);
            }
            else
            {
                VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFX, dfsVisList[dfsListFromID[index]].transform.position, dfsList[index].transform.position, 0, 0.3f, 0.05f, 0.3f);
                DFSVFX(dfsListFromID[index]);
            }
            TowerActiveState = TowerActiveState.Attack;
        }
    }
}
