/*
 * One state on an enemy: its data, its running VFX, the time left (-1 endless) and the countdown
 * to its next periodic effect.
 */
using UnityEngine;

public class CurrentEnemyState
{
    public EnemyStateData_SO stateData;

    public ParticleSystem onStateVFXObject;

    public float effectTime;

    public float effectCoolDown;

    public CurrentEnemyState(EnemyStateData_SO enemyStateData_SO, float effectTime)
    {
        this.effectTime = effectTime;
        this.stateData = enemyStateData_SO;

        onStateVFXObject = null;

        effectCoolDown = enemyStateData_SO.effectCoolDown;
    }
}
