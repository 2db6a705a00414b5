/*
 * Runs a tower that loses autoHealthDecrease health each second as self-damage. When it dies, it
 * builds a random tower from the configured list at its own position. The timer adds 1 rather than
 * resetting, so the tick rate stays at one per second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class SuperSecretTower : Tower
{
    public int autoHealthDecrease = 50;

    private float timer = 1.0f;

    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer++;
        }
        base.Update();
    }

    public override void OnEnterDeath()
    {
        base.OnEnterDeath();
        List<GameObject> towers = new List<GameObject>();
        foreach (GameObject t in Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers(true))
        {
            towers.Add(t);
        }
        // The integer Random.Range excludes its upper bound, so the index is always inside the
        // list when the list has entries.
        int index = UnityEngine.Random.Range(0, towers.Count);
        Singleton<MapTowerManager>.Instance.BuildTower(towers[index], transform.position, false, true);
    }
}
