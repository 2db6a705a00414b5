using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EarthTower : Tower
{
    public List<TowerStateData_SO> towerStateDataSnowy;
    public List<TowerStateData_SO> towerWeatherStateDataSnowy;
    public List<TowerStateData_SO> towerStateDataWindy;
    public List<TowerStateData_SO> towerWeatherStateDataWindy;
    public List<TowerStateData_SO> towerWeatherStateDataStorm;
    public List<TowerStateData_SO> towerStateDataHeatwave;
    public List<TowerStateData_SO> towerWeatherStateDataHeatwave;
    protected override void Awake()
    {
        base.Awake();
        attackCooldown = AttackTime / 3f;
    }
    public override IEnumerator Attack()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.thermalTowerExplose, base.transform.position, AttackRange);
        Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, TowerData.attackLayer);
        foreach (Collider2D collider2D in array)
        {
            Tower component = collider2D.GetComponent<Tower>();
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Snowy))
            {
                int level = Level - 1;
                component.AddState(towerWeatherStateDataSnowy[level], AttackTime + 1f);
            }
            else
            {
                int level2 = Level - 1;
                component.AddState(towerStateDataSnowy[level2], AttackTime + 1f);
                component.AddState(towerWeatherStateDataSnowy[level2], AttackTime + 1f);
            }
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Windy))
            {
                int level3 = Level - 1;
                component.AddState(towerWeatherStateDataWindy[level3], AttackTime + 1f);
            }
            else
            {
                int num = Mathf.Min(Level - 1, (int)Singleton<LevelBuffEventManager>.Instance.BuffTypeDict[BuffType.Windy].Peek());
                component.AddState(towerStateDataWindy[num], AttackTime + 1f);
                component.AddState(towerWeatherStateDataWindy[Level - 1], AttackTime + 1f);
            }
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Storm))
            {
                int level4 = Level - 1;
                component.AddState(towerWeatherStateDataStorm[level4], AttackTime + 1f);
            }
            else
            {
                int level5 = Level - 1;
                component.AddState(towerWeatherStateDataStorm[level5], AttackTime + 1f);
            }
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Heatwave))
            {
                int level6 = Level - 1;
                component.AddState(towerWeatherStateDataHeatwave[level6], AttackTime + 1f);
            }
            else
            {
                int level7 = Level - 1;
                component.AddState(towerStateDataHeatwave[level7], AttackTime + 1f);
                component.AddState(towerWeatherStateDataHeatwave[level7], AttackTime + 1f);
            }
        }
        AttackAnime();
        yield return null;
    }
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        base.GainHp(value, damageType, enemy);
    }
}
