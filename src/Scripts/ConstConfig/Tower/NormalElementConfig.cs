/*
 * Display settings for one basic tower stat: text keys, icon and tint, visibility, default value
 * and whether a lower value is better.
 */
using UnityEngine;

/// <summary>
/// 基础属性的显示配置
/// </summary>
[System.Serializable]
public class NormalElementConfig
{
    public NormalElementType normalElementType;
    public string nameKey;
    public string describeKey;
    public Sprite icon;
    public Color spriteColor;
    public bool visual;
    public float defaultValue;
    public bool reduceIsGood;
}
