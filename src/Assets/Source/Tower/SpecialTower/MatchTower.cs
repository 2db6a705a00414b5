/*
 * A tower that, on each attack, looks for a FirecrackerTower within AttackRange on its attack
 * layer and calls TryBoom on the first one found. It passes its own ID and a running count. The ID
 * is the map manager's count of towers with this name, taken as text at Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchTower : Tower
{
    string matchTowerID;
    int cnt;
    protected override void Awake()
    {
        base.Awake();
        matchTowerID = Singleton<MapTowerManager>.Instance.GetTowerCount(towerData.towerName).ToString();
    }
    public override IEnumerator Attack()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.thermalTowerExplose, transform.position, AttackRange);
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        for (int i = 0; i < results.Length; i++)
        {
            Collider2D result = results[i];
            Tower tower = result.GetComponent<Tower>();
            if(tower.towerData.towerName == "FirecrackerTower")
            {
                (tower as FirecrackerTower).TryBoom(matchTowerID, cnt);
                // cnt only rises when a firecracker was triggered. The break limits each attack to
                // a single firecracker.
                cnt++;
                break;
            }
        }
        AttackAnime();
        yield return null;
    }
    public override void OnAttackState()
    {
        base.OnAttackState();
        // Each time the tower enters the attack state, its cooldown is scaled by a random factor
        // between 0.8 and 1.2, so the firing intervals vary.
        attackCooldown *= Random.Range(0.8f, 1.2f);
    }
}
