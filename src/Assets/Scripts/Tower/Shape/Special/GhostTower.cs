/*
 * Tower with its collider switched off that spawns a pooled enemy at its own position on Awake and
 * calls OnDeath on that enemy when it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostTower : Tower
{
    public GameObject enemyPrefab;
    Enemy enemy;
    protected override void Awake()
    {
        base.Awake();
        collider2D.enabled = false;
        enemy = PoolManager.Instance.GetObject(enemyPrefab).GetComponent<Enemy>();
        enemy.Init(transform.position, 1, new List<TargetPosition>(), 0, false, true);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        enemy.OnDeath(false, false);
    }
}
