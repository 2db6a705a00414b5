/*
 * Records one state on a tower: its data asset, the remaining effect time, the effect cooldown
 * copied from the data, and an effect VFX slot that starts empty.
 */
using UnityEngine;

public class CurrentTowerState
{
    public TowerStateData_SO stateData;

    public ParticleSystem onStateVFXObject;

    public float effectTime;

    public float effectCoolDown;

    public CurrentTowerState(TowerStateData_SO towerStateData_SO, float effectTime)
    {
        this.effectTime = effectTime;
        this.stateData = towerStateData_SO;

        onStateVFXObject = null;

        effectCoolDown = towerStateData_SO.effectCoolDown;
    }
}
