/*
 * Asset holding shared enemy settings: tint colors and health bonuses per enemy level, type names
 * and descriptions, and the parameters of the squash and flash animations.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyConstConfig", menuName = "Enemy/EnemyConstConfig")]
public class EnemyConstConfig : ScriptableObject
{
    #region 敌人数据

    [Header("敌人等级颜色")] public Color[] enemyLevelColor;

    public float[] levelHealthBouns;
    #endregion

    [Header("敌人种类信息及描述")] public List<EnemyTypeData> enemyTypeDataList = new List<EnemyTypeData>();

    #region 敌人数据

    [Header("敌人等级数据")]

    #endregion

    #region 动画相关

    [Header("敌人动画参数")] public Vector3 scaleDelta = new Vector3(-0.125f, -0.125f);
    public float scaleDuration = .15f;
    public Ease scaleEase = Ease.OutElastic;

    public float flashDuration = 0.1f;
    public float brightnessOffset = 0.4f;
    public Ease flashEase = Ease.Linear;

    #endregion
}
