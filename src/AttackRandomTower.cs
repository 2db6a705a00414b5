/*
 * Drives a tower that loses autoHealthDecrease (50 by default) health every second. On death,
 * after the base handling, it builds a random tower prefab in its place, chosen from those with
 * nonzero attackPower.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackRandomTower : Tower
{
    private float timer = 1f;

    public int autoHealthDecrease = 50;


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
        foreach(var t in Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers(true))
        {
            if(t.GetComponent<Tower>().TowerData.attackPower != 0)
                towers.Add(t);
        }
        // Random.Range with int bounds excludes the upper bound, so idx covers every entry in the
        // list.
        int idx = Random.Range(0, towers.Count);
        MapTowerManager.Instance.BuildTower(towers[idx], transform.position, false);
    }
}
