/*
 * Pulses weather states onto every tower within AttackRange. For snowy, windy, storm and heatwave
 * it always adds that weather's state for its level. When the weather buff is active in the level,
 * it also adds the matching extra state for snowy, windy and heatwave; storm adds the same state
 * in both branches. Every list is indexed by Level - 1, so each list needs one entry per tower
 * level, and each state lasts AttackTime plus one second.
 */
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
        // The first cooldown is set to a third of AttackTime.
        attackCooldown = AttackTime / 3f;
    }
    public override IEnumerator Attack()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.thermalTowerExplose, base.transform.position, AttackRange);
        Collider2D[] towers = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, TowerData.attackLayer);
        foreach (Collider2D collider2D in towers)
        {
            Tower tower = collider2D.GetComponent<Tower>();
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Snowy))
            {
                // This weather state is applied even without snow, so towers in range carry it
                // whether or not the buff is active. Level 1 reads index 0.
                tower.AddState(towerWeatherStateDataSnowy[Level - 1], AttackTime + 1f);
            }
            else
            {
                int levelIndex = Level - 1;
                tower.AddState(towerStateDataSnowy[levelIndex], AttackTime + 1f);
                tower.AddState(towerWeatherStateDataSnowy[levelIndex], AttackTime + 1f);
            }
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Windy))
            {
                tower.AddState(towerWeatherStateDataWindy[Level - 1], AttackTime + 1f);
            }
            else
            {
                // The top value of the Windy buff entry caps the extra state's index. At Level 3
                // with a top value of 1, towerStateDataWindy[1] is used, while the weather state
                // below still uses index 2.
                int windyLevel = Mathf.Min(Level - 1, (int)Singleton<LevelBuffEventManager>.Instance.BuffTypeDict[BuffType.Windy].Peek());
                tower.AddState(towerStateDataWindy[windyLevel], AttackTime + 1f);
                tower.AddState(towerWeatherStateDataWindy[Level - 1], AttackTime + 1f);
            }
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Storm))
            {
                tower.AddState(towerWeatherStateDataStorm[Level - 1], AttackTime + 1f);
            }
            else
            {
                tower.AddState(towerWeatherStateDataStorm[Level - 1], AttackTime + 1f);
            }
            if (!Singleton<LevelBuffEventManager>.Instance.CurrentBuffList.Contains(BuffType.Heatwave))
            {
                tower.AddState(towerWeatherStateDataHeatwave[Level - 1], AttackTime + 1f);
            }
            else
            {
                int levelIndex = Level - 1;
                tower.AddState(towerStateDataHeatwave[levelIndex], AttackTime + 1f);
                tower.AddState(towerWeatherStateDataHeatwave[levelIndex], AttackTime + 1f);
            }
        }
        AttackAnime();
        yield return null;
    }
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        // Electric damage is cancelled, while electric healing is kept.
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        base.GainHp(value, damageType, enemy);
    }
}
