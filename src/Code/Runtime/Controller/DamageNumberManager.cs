/*
 * Spawns floating text and number popups from DamageNumbersPro prefabs: titles, descriptions,
 * rarity labels, enemy damage, tower damage, heal and charge, and money and rock production.
 * Damage, heal and charge popups are skipped when OpinionManager's UseDamageNumber is false.
 * Production popups and text ignore that setting. GetColor picks the enemy damage colour from a
 * threshold table.
 */
using System.Collections.Generic;
using UnityEngine;
using DamageNumbersPro;

public class DamageNumberManager : Singleton<DamageNumberManager>
{
    [Header("文本")]
    public FadeText titleFadeText;
    public FadeText describeFadeText;

    [Header("稀有度数字")]
    public DamageNumber neonNumber;
    public List<Color> neonColors;

    [Header("敌人受伤数字")]
    public DamageNumber enemyDamageNumber;
    public List<ValueColorList> enemyDamageColorList;

    [Header("塔数字")]
    public DamageNumber towerDamageNumber;
    public DamageNumber towerHealNumber;
    public DamageNumber towerChargeNumber;
    public DamageNumber moneyProduceNumber;
    public DamageNumber rockProduceNumber;

    /// <summary>
    /// The title object is switched on if hidden before AddFade queues the text. The defaults are 1
    /// s fade in, 3 s hold and 1 s fade out.
    /// </summary>
    public void CreateTitleText(string text,float fadeInTime = 1,float duration = 3,float fadeOutTime = 1,float delay = 0) {
        if (!titleFadeText.gameObject.activeSelf)
        {
            titleFadeText.gameObject.SetActive(true);
        }
        titleFadeText.AddFade(text,fadeInTime,duration,fadeOutTime,delay);
    }

    public void CreateDescribeText(string text,float fadeInTime, float duration,float fadeOutTime,float delay = 0)
    {
        if (!describeFadeText.gameObject.activeSelf)
        {
            describeFadeText.gameObject.SetActive(true);
        }
        describeFadeText.AddFade(text, fadeInTime, duration, fadeOutTime,delay);
    }

    /// <summary>
    /// neonLevel is 1-based: level 1 uses neonColors[0]. The index is clamped to the list, so level
    /// 0 gives index 0 and level 9 with four colours gives index 3. The same index is added to the
    /// sorting order, so higher levels draw above lower ones.
    /// </summary>
    public void CreateNeonNumber(Vector3 pos, Transform parent,string neonText, int neonLevel = 1) {
        DamageNumber number = neonNumber.Spawn(pos, parent);
        number.leftText = neonText;
        neonLevel = Mathf.Clamp(neonLevel - 1, 0, neonColors.Count - 1);
        number.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = number.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder + neonLevel;
        number.SetColor(neonColors[neonLevel]);
    }

    /// <summary>
    /// The spawned number shows the damage value, and its colour comes from the
    /// enemyDamageColorList thresholds.
    /// </summary>
    public void CreateEnemyDamageNumber(Vector3 pos, int damage) {

        if (Singleton<OpinionManager>.Instance.UseDamageNumber == false)
            return;

        DamageNumber number = enemyDamageNumber.Spawn(pos, damage);
        number.SetColor(GetColor(enemyDamageColorList, damage));
    }

    public void CreateTowerDamageNumber(Vector3 pos, int damage)
    {
        if (Singleton<OpinionManager>.Instance.UseDamageNumber == false)
            return;

        towerDamageNumber.Spawn(pos, damage);
    }

    public void CreateTowerHealNumber(Vector3 pos,int damage)
    {
        if (Singleton<OpinionManager>.Instance.UseDamageNumber == false)
            return;

        towerHealNumber.Spawn(pos, damage);
    }

    public void CreateTowerChargeNumber(Vector3 pos,int damage)
    {
        if (Singleton<OpinionManager>.Instance.UseDamageNumber == false)
            return;

        towerChargeNumber.Spawn(pos, damage);
    }
    
    /// <summary>
    /// No UseDamageNumber check, so production numbers always appear.
    /// </summary>
    public void CreateMoneyProduceNumber(Vector3 pos, int value)
    {

        moneyProduceNumber.Spawn(pos, value);
    }

    public void CreateRockProduceNumber(Vector3 pos, int value)
    {

        rockProduceNumber.Spawn(pos, value);
    }

    

    /// <summary>
    /// Scans from the last entry down and returns the first whose minValue is at most value, so the
    /// list must be in ascending minValue order. With thresholds 0, 100 and 500, a value of 250
    /// gets the colour for 100. A value below every threshold, such as -5, falls back to entry 0.
    /// An empty list throws.
    /// </summary>
    public Color GetColor(List<ValueColorList> valueColorList,int value)
    {
        for (int i = valueColorList.Count - 1; i >= 0; i--)
        {
            if (valueColorList[i].minValue <= value)
            {
                return valueColorList[i].valueColor;
            }
        }
        return valueColorList[0].valueColor;
    }
}

/// <summary>
/// One threshold-and-colour pair for GetColor; the entry applies from minValue up to the next
/// entry's minValue.
/// </summary>
[System.Serializable]
public class ValueColorList
{
    public int minValue;
    public Color valueColor;
}
