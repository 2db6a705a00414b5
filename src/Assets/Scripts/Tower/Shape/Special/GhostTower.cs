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
        GameObject obj = PoolManager.Instance.GetObject(enemyPrefab);
        Enemy tempEnemy = obj.GetComponent<Enemy>();
        tempEnemy.Init(transform.position, 1, new List<TargetPosition>(), 0, false, true);
        enemy = tempEnemy;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        enemy.OnDeath(false, false);
    }
}
