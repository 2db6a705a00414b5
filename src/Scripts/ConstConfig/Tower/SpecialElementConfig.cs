/*
 * Display settings for one special tower stat, like the basic ones, plus two flags for showing its
 * value or rate on the upgrade button.
 */
using UnityEngine;

/// <summary>
/// 特殊属性的显示配置
/// </summary>
[System.Serializable]
public class SpecialElementConfig
{
    public SpecialElementType specialElementType;
    public string nameKey;
    public string describeKey;
    public Sprite icon;
    public Color spriteColor;
    public bool visual;
    public float defaultValue;
    public bool reduceIsGood;
    public bool displayValueInUpgradeButton;
    public bool displayRateInUpgradeButton;
}
