/*
 * Loses health every second on its own and, on death, is replaced by a random tower that produces
 * money or rock. The candidates come from the game's full tower list, kept only if their
 * MoneyProduction or RockProduction data is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceRandomTower : Tower
{
    public int autoHealthDecrease = 50;   //每秒自动扣血
    private float timer = 1f;        //计时器

    protected override void Update()
    {
        timer -= Time.deltaTime;
        //Tick逻辑，每秒自动扣血
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            // Adding one second instead of resetting keeps the leftover time, so the drain
            // averages autoHealthDecrease per second.
            timer++;
        }
        base.Update();
    }

    public override void OnEnterDeath()
    {
        base.OnEnterDeath();
        List<GameObject> candideToWrite =
            new List<GameObject>();
        foreach (var tower in ConstManager.Instance.gameConstConfig.GetAllTowers(true))
        {
            if (tower.GetComponent<Tower>().TowerData.GetSpecialElementValueData(
                SpecialElementType.MoneyProduction) != 0 || tower.GetComponent<Tower>().
                TowerData.GetSpecialElementValueData(
                SpecialElementType.RockProduction) != 0 
                )
            {
                candideToWrite.Add(tower);
            }

        }
        int rand = Random.Range(0,
            candideToWrite.Count);
        MapTowerManager.Instance.
            BuildTower(candideToWrite[rand],
            transform.position, false, true);
    }

}
