/*
 * Scene singleton holding the constant config assets and shared UI colors, plus helpers for cost
 * rounding and list-text formatting.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 配置管理存储
/// </summary>
public class ConstManager : Singleton<ConstManager>
{
    [Header("配置文件")]
    public TowerConstConfig towerConstConfig;
    public EnemyConstConfig enemyConstConfig;
    public GameConstConfig gameConstConfig;
    public LevelBuffConstConfig levelBuffConstConfig;
    public PlayerItemConstConfig playerItemConstConfig;

    [Header("UI颜色")]
    public Color UIRed;
    public Color UIGreen;
    public Color UIDarkRed;
    public Color UIDarkGreen;
    public Color UIDarkYellow;
    public Color UIDarkGrag;

    /// <summary>
    /// 获取升级塔的消耗
    /// </summary>
    /// <param name="baseMoney"></param>
    /// <param name="rate"></param>
    /// <returns></returns>
    public int GetUpgradeCost(int baseMoney, float rate)
    {
        // The product is truncated to int, then integer division and multiplication by 10 drop the
        // last digit: 200 * 0.62 * 1 = 124, which becomes 120.
        return (int)(baseMoney * rate * Singleton<LevelBuffManager>.Instance.moneyCostRate) / 10 * 10;
    }

    /// <summary>
    /// 将List字符串变成列表字符串
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public string MakeListInfoText(string target)
    {
        if (target == null)
        {
            return string.Empty;
        }
        // Pipe-separated items become dash-prefixed lines, e.g. "a|b" becomes "- a" and "- b" on
        // two lines; an empty string yields "- ".
        return "- " + target.Replace("|", "\n- ");
    }
}
