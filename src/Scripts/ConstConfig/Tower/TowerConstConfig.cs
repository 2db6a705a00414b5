/*
 * Asset of tower-wide constants. It holds level and tech color lists, DOTween parameters for the
 * scale, flash and fade animations, the sell rate, and the display configs for basic and special
 * stats. GetSpecialElementConfig looks up a special stat's display config by type.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 防御塔配置
/// </summary>
[CreateAssetMenu(fileName = "TowerConstConfig", menuName = "Game/TowerConstConfig")]
public class TowerConstConfig : ScriptableObject
{
    [Header("颜色")]
    public List<Color> TowerLevelColor;
    public List<Color> TowerTechLevelColor;
    public List<Color> TowerTechLevelColor2;
    public List<Color> SunTowerUpgradeFlashColor;

    [Header("动画")]
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;
    public float brightnessOffset;
    public float flashDuration;
    public Ease flashEase;
    public float deathAlpha;
    public float fadeDuration;

    [Header("出售")]
    public float sellFundsRate;

    [Header("属性")]
    public List<NormalElementConfig> normalElementConfigs;
    public List<SpecialElementConfig> specialElementConfigs;

    /// <summary>
    /// 通过类型找到对应的特殊属性配置
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public SpecialElementConfig GetSpecialElementConfig(SpecialElementType type)
    {
        // Linear search; returns the first config of that type, or null if the list has none.
        return specialElementConfigs.Find(x => x.specialElementType == type);
    }
}
