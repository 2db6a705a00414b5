/*
 * Produces resources while standing on a gold or crystal tile and eventually turns into an
 * upgraded watermelon. Awake reads the tile under the tower once. Every 3 seconds Update plays the
 * attack animation; on gold it adds 200 to TotalMoneyCost, and on crystal it adds 1 to the rock
 * total. Crossing the threshold (20000 money or 100 rock) deletes this tower and builds the golden
 * or crystal watermelon at the same position, tinted with the matching colour. Otherwise it shows
 * a "+G" or "+C" number.
 */
using UnityEngine;

public class WatermelonTower : Tower
{
    public GameObject goldenWatermelon;
    public GameObject crystalWatermelon;
    public Color colorGold;
    public Color colorCrystal;

    public int MaxGold;
    public int MinRock;

    private bool gold;
    private bool crystal;

    /// <summary>
    /// Adding 3 back, rather than resetting to 3, keeps any overshoot so the ticks stay on a
    /// 3-second grid.
    /// </summary>
    private float timeCounter = 3f;

    protected override void Awake()
    {
        base.Awake();

        if (Singleton<MapDataManager>.Instance.GetTile(transform.position) == TileType.Gold)
            gold = true;
        if (Singleton<MapDataManager>.Instance.GetTile(transform.position) == TileType.Crystal)
            crystal = true;
    }

    protected override void Update()
    {
        base.Update();

        timeCounter -= Time.deltaTime;

        if (timeCounter < 0)
        {
            AttackAnime();
            timeCounter += 3f;

            if (gold == true)
            {
                TotalMoneyCost += 200;
                // Starting from 0, this takes 100 ticks, which is 300 s.
                if (TotalMoneyCost >= 20000)
                {
                    OnEnterDeath();
                    // The cell is cleared first so that BuildTower can place the replacement at
                    // the same position. The colour is applied to the new Tower.
                    Singleton<MapTowerManager>.Instance.DelTower(transform.position);
                    Singleton<MapTowerManager>.Instance.BuildTower(goldenWatermelon, transform.position, false, true).GetComponent<Tower>().SetColor(colorGold);
                }
                else
                {
                    Singleton<DamageNumberManager>.Instance.CreateNeonNumber(transform.position, transform, "+G", level);
                }
            }

            if (crystal == true)
            {
                TotalRockCost += 1;
                if (totalRocklCost >= 100)
                {
                    OnEnterDeath();
                    Singleton<MapTowerManager>.Instance.DelTower(transform.position);
                    Singleton<MapTowerManager>.Instance.BuildTower(crystalWatermelon, transform.position, false, true).GetComponent<Tower>().SetColor(colorCrystal);
                    return;
                }
                else
                {
                    Singleton<DamageNumberManager>.Instance.CreateNeonNumber(transform.position, transform, "+C", level);
                }
            }
        }

    }
}
