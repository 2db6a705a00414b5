/*
 * Fairy tower that watches the surrounding squares for food towers and reacts to the first one
 * found after a delay. Some foods are eaten and turn the fairy into a happy, angry or pause
 * variant at the same position. The golden, crystal and EX foods only trigger a message, and both
 * towers stay. Building the fairy kills adjacent AppleTowers at once. Update starts a TryEat
 * coroutine only while isTryEating is false, and the coroutine sets the flag on entry and clears
 * it at its end.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class FairyTower : Tower
{
    public GameObject happyFairyTower;
    public GameObject angryFairyTower;
    public GameObject pauseFairyTower;
    private int eatCount;
    /// <summary>
    /// True while a TryEat coroutine is running; it stops Update from scanning and starting
    /// another.
    /// </summary>
    private bool isTryEating;
    public override void OnBuild(bool nameText)
    {
        base.OnBuild(nameText);
        // Only apples are killed on build; other foods within one square are left for the Update
        // scan.
        foreach (Tower item in Singleton<MapTowerManager>.Instance.GetTowersBySquare(base.transform.position, 1))
        {
            if (item.TowerData.towerName == "AppleTower")
            {
                item.OnEnterDeath();
            }
        }
    }
    protected override void Update()
    {
        base.Update();
        if (isTryEating)
        {
            return;
        }
        // The first matching neighbour in list order wins, and returning right away starts only
        // one coroutine per frame.
        foreach (Tower item in Singleton<MapTowerManager>.Instance.GetTowersBySquare(base.transform.position, 1))
        {
            string towerName = item.TowerData.towerName;
            if (towerName == "AppleTower" || towerName == "GoldApple" || towerName == "CrystalApple"
                || towerName == "BottleTower" || towerName == "LemonTower" || towerName == "CheeseTower"
                || towerName == "CoffeeTower" || towerName == "WatermelonTower" || towerName == "GoldenWatermelonTower"
                || towerName == "CrystalWatermelonTower" || towerName == "LemonTowerEX")
            {
                StartCoroutine(TryEat(item));
                return;
            }
        }
    }
    /// <summary>
    /// Waits 1 second, shows "!!!", then waits 1.5 seconds more. Each wait is followed by a null
    /// check, which is false once the Unity object has been destroyed, so if the food disappears in
    /// the meantime nothing happens and the flag simply resets.
    /// </summary>
    public IEnumerator TryEat(Tower tower)
    {
        isTryEating = true;
        yield return new WaitForSeconds(1f);
        if (tower != null)
        {
            Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, "!!!", level);
            yield return new WaitForSeconds(1.5f);
            if (tower != null)
            {
                string towerName = tower.TowerData.towerName;
                // The reaction is chosen by the food's towerName. Each message key is turned into
                // localized text through I2 Localization's LocalizedString.
                switch (towerName)
                {
                    // Apple: message A, the apple dies, 2 seconds, message B, 2 seconds. Then the
                    // fairy dies, its map entry is removed, and a happy fairy is built at the same
                    // position.
                    case "AppleTower":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextA", level);
                        tower.OnEnterDeath();
                        yield return new WaitForSeconds(2f);
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextB", level);
                        yield return new WaitForSeconds(2f);
                        OnEnterDeath();
                        Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
                        Singleton<MapTowerManager>.Instance.BuildTower(happyFairyTower, base.transform.position, false, true).GetComponent<Tower>();
                        break;
                    // Watermelon follows the apple path but shows message G before becoming a
                    // happy fairy.
                    case "WatermelonTower":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextA", level);
                        tower.OnEnterDeath();
                        yield return new WaitForSeconds(2f);
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextG", level);
                        yield return new WaitForSeconds(2f);
                        OnEnterDeath();
                        Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
                        Singleton<MapTowerManager>.Instance.BuildTower(happyFairyTower, base.transform.position, false, true).GetComponent<Tower>();
                        break;
                    // Cheese follows the same timing but shows message H and leaves a pause fairy.
                    case "CheeseTower":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextA", level);
                        tower.OnEnterDeath();
                        yield return new WaitForSeconds(2f);
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextH", level);
                        yield return new WaitForSeconds(2f);
                        OnEnterDeath();
                        Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
                        Singleton<MapTowerManager>.Instance.BuildTower(pauseFairyTower, base.transform.position, false, true).GetComponent<Tower>();
                        break;
                    // For these foods only message C is shown and nothing changes. After the
                    // 1-second wait the flag resets, so the next frame scans again and the cycle
                    // repeats about every 3.5 seconds while such a food is adjacent.
                    case "GoldApple":
                    case "CrystalApple":
                    case "GoldenWatermelonTower":
                    case "CrystalWatermelonTower":
                    case "LemonTowerEX":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextC", level);
                        yield return new WaitForSeconds(1f);
                        break;
                    // Bottle: message D with no message A, and the bottle is killed and removed at
                    // once. After 2 seconds the fairy is replaced by an angry fairy.
                    case "BottleTower":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextD", level);
                        tower.OnEnterDeath();
                        // Destroy takes effect at the end of the frame, so tower.transform is
                        // still readable on the next line.
                        Destroy(tower.gameObject);
                        Singleton<MapTowerManager>.Instance.DelTower(tower.transform.position);
                        yield return new WaitForSeconds(2f);
                        OnEnterDeath();
                        Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
                        Singleton<MapTowerManager>.Instance.BuildTower(angryFairyTower, base.transform.position, false, true).GetComponent<Tower>();
                        break;
                    // Lemon: message A, the lemon is removed at once, 2 seconds, message E, 1
                    // second, then the fairy becomes an angry fairy.
                    case "LemonTower":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextA", level);
                        tower.OnEnterDeath();
                        Destroy(tower.gameObject);
                        Singleton<MapTowerManager>.Instance.DelTower(tower.transform.position);
                        yield return new WaitForSeconds(2f);
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextE", level);
                        yield return new WaitForSeconds(1f);
                        OnEnterDeath();
                        Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
                        Singleton<MapTowerManager>.Instance.BuildTower(angryFairyTower, base.transform.position, false, true).GetComponent<Tower>();
                        break;
                    // Coffee follows the lemon path with message F and also ends as an angry
                    // fairy.
                    case "CoffeeTower":
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextA", level);
                        tower.OnEnterDeath();
                        Destroy(tower.gameObject);
                        Singleton<MapTowerManager>.Instance.DelTower(tower.transform.position);
                        yield return new WaitForSeconds(2f);
                        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, (string)(LocalizedString)"Tower_HappyFairyTower_FlyingTextF", level);
                        yield return new WaitForSeconds(1f);
                        OnEnterDeath();
                        Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
                        Singleton<MapTowerManager>.Instance.BuildTower(angryFairyTower, base.transform.position, false, true).GetComponent<Tower>();
                        break;
                }
            }
        }
        // Also reached when the food vanished or was one of the kinds that only shows a message,
        // which lets the scan run again.
        isTryEating = false;
    }
}
