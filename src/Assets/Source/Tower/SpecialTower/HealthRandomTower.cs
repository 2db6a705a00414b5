/*
 * A tower that loses autoHealthDecrease health as self-damage once per second. When it dies, it
 * builds a new tower at its own position, picked at random from the configured tower prefabs whose
 * max health is above 200.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthRandomTower : Tower
{
    public int autoHealthDecrease = 50;
    private float timer = 1;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // Adding 1 instead of resetting to 1 keeps the leftover frame time, so the ticks stay
            // one second apart on average.
            timer = timer + 1;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        base.OnEnterDeath();
        List<GameObject> towers = new List<GameObject>();
        foreach (var towerPrefab in Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers(true))
        {
            if (towerPrefab.GetComponent<Tower>().TowerData.maxHealth > 200)
            {
                towers.Add(towerPrefab);
            }
        }
        int index = Random.Range(0, towers.Count);
        Singleton<MapTowerManager>.Instance.BuildTower(towers[index], transform.position, false, true);
    }
}
