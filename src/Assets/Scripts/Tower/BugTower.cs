/*
 * A tower that loses health for each second of real time and, when it dies, tries to turn its
 * neighbourhood into a recipe reward. OnEnterDeath takes a snapshot of tower counts in a square of
 * radius 1 around it. OnDestroy reads that snapshot and first looks for a recipe whose counts
 * match exactly. It then looks for one whose counts are all met or exceeded, and builds the first
 * match at its position. If neither pass matches, it shows the ingredient list of a random recipe
 * as floating text instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class BugTower : Tower
{
    public GameObject fairyTower;
    public GameObject arrowTowerTower;
    public GameObject debugTower;
    public GameObject earthTower;

    /// <summary>
    /// Health lost per second, applied as SelfDamage.
    /// </summary>
    public int autoHealthDecrease;

    /// <summary>
    /// Null until OnEnterDeath runs. OnDestroy uses this to tell a death apart from other removal.
    /// </summary>
    private Dictionary<string, int> towerDict;
    public List<RecipeData> RecipeDataList
    {
        get
        {
            // Shared recipe list from the game constants. Each pass walks it in list order, so an
            // earlier recipe wins when several match.
            return Singleton<ConstManager>.Instance.gameConstConfig.RecipeDataList;
        }
    }
    private float timer = 1;
    protected override void Update()
    {
        // Uses unscaled time, so the drain keeps its real-time rate whatever Time.timeScale is.
        timer -= Time.unscaledDeltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer += 1;
        }
        base.Update();
    }
    public override void OnEnterDeath()
    {
        towerDict = Singleton<MapTowerManager>.Instance.GetTowerCountBySquare(transform.position, 1);//查看周围单位
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight);
        base.OnEnterDeath();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (towerDict == null) return;//未倒下就被销毁（出售、离开关卡）
        bool chooseGood = false;
        if (!chooseGood)//匹配开天辟地
        {
            foreach (var recipe in RecipeDataList)
            {
                bool check = true;
                // Only the recipe's own tower names are checked, so other tower types nearby don't
                // block a match. For example, pairs A:2, B:1 against neighbours A:2, B:1, C:5 pass
                // this exact pass.
                foreach (var pair in recipe.towerIntPairs)
                {
                    if (!towerDict.ContainsKey(pair.towerPrefab.GetComponent<Tower>().TowerData.towerName) || towerDict[pair.towerPrefab.GetComponent<Tower>().TowerData.towerName] != pair.count)
                    {
                        check = false;
                        break;
                    }
                }
                if (check)
                {
                    // Only the first matching recipe is built. The break stops any further
                    // rewards.
                    Singleton<MapTowerManager>.Instance.BuildTower(recipe.rewardTower, transform.position,nameText:true);
                    Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerRevive);
                    Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
                    chooseGood = true;
                    break;
                }
            }
        }
        if (!chooseGood)//匹配后退
        {
            foreach (var recipe in RecipeDataList)
            {
                bool check = true;
                foreach (var pair in recipe.towerIntPairs)
                {
                    // Relaxed test: each ingredient count only has to reach the requirement.
                    // Neighbours A:3, B:1 fail the exact pass for A:2, B:1 but match here.
                    if (!towerDict.ContainsKey(pair.towerPrefab.GetComponent<Tower>().TowerData.towerName) || towerDict[pair.towerPrefab.GetComponent<Tower>().TowerData.towerName] < pair.count)
                    {
                        check = false;
                        break;
                    }
                }
                if (check)
                {
                    Singleton<MapTowerManager>.Instance.BuildTower(recipe.rewardTower, transform.position, nameText: true);
                    Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerRevive);
                    Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));
                    chooseGood = true;
                    break;
                }
            }
        }
        if (!chooseGood)//背刺
        {
            // A random recipe becomes a hint. Each pair is written as its tower name, an x and its
            // count, and the pairs are joined by " + ".
            int recipeIndex = Random.Range(0, RecipeDataList.Count);
            string str = "";
            for (int i = 0; i < RecipeDataList[recipeIndex].towerIntPairs.Count; i++)
            {
                var tower = Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers()
                            .Find(x => x.GetComponent<Tower>().TowerData.towerName == RecipeDataList[recipeIndex].towerIntPairs[i].towerPrefab.GetComponent<Tower>().TowerData.towerName);
                // A prefab that is absent from GetAllTowers is shown as ??? with its count.
                if (tower == null)
                {
                    str += "???x" + RecipeDataList[recipeIndex].towerIntPairs[i].count;
                }
                else
                {
                    str += tower.GetComponent<Tower>().GetNameText() + "x" + RecipeDataList[recipeIndex].towerIntPairs[i].count;
                }
                if (i != RecipeDataList[recipeIndex].towerIntPairs.Count - 1)
                    str += " + ";
            }
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerExploseBullet);
            Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionPulse,transform.position,GetSpecialElementValue(SpecialElementType.ExplotionRadio));
            Singleton<DamageNumberManager>.Instance.CreateNeonNumber(transform.position, Singleton<DamageNumberManager>.Instance.transform, str);
        }
    }
}
