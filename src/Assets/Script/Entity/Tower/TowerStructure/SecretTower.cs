/*
 * Drains itself once per second and, when it dies, builds a random tower in its place. Candidates
 * are build-panel towers allowed on the tile under it and within the current tech level, plus
 * every entry of defaultTower. The replacement is built only after the base death handling has
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SecretTower : Tower
{
    

    public int autoHealthDecrease;   //每秒自动扣血
    private float timer = 1f;        //计时器

    public List<GameObject> defaultTower;
    protected override void Update()
    {
        timer -= Time.deltaTime;
        //Tick逻辑，每秒自动扣血
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer++;
        }
        base.Update();
    }

    public override void OnEnterDeath()
    {
        
        List<GameObject> candideToWrite =
            new List<GameObject>();
        var mapType = MapDataManager.Instance.
                GetTile(transform.position);
        // A tower whose techLevel equals the current TechLevel also qualifies.
        foreach (var item in UIManager.Instance.buildPanelController.BuildButtonList)
        {
           
            if (item.BuildTowerPrefab.GetComponent<Tower>().TowerData.
                tilemapType.Contains(mapType)
                //若科技等级要求小于当前，则允许召唤
                && item.BuildTowerPrefab.
                GetComponent<Tower>().TowerData.techLevel 
                <= LevelDataManager.Instance.TechLevel)
            {
                candideToWrite.Add(item.BuildTowerPrefab);
            }
        }
        foreach (var item in defaultTower)
        {
            // Default entries are added even if the panel already supplied them, so duplicates
            // raise that tower's odds.
            candideToWrite.Add(item);
        }
        base.OnEnterDeath();
        if(candideToWrite.Count>0)
        {
            int rand = Random.Range(0,
            candideToWrite.Count);
            MapTowerManager.Instance.
                BuildTower(candideToWrite[rand],
                transform.position, false, true);
        }
        
    }
}
