/*
 * Boss with a limited life that only drifts. Init starts a countdown from exsitTime, and when it
 * runs out the boss dies without spawns but with its death effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 梯形
/// </summary>
public class BossTrapezoid : Enemy
{
    public float exsitTime;
    private float currentExsitTime;
    protected override void Update() {
        base.Update();
        // An exsitTime of zero or less never starts the countdown, so the boss then stays until
        // killed.
        if (currentExsitTime>0f) {
            currentExsitTime -= Time.deltaTime;
            if (currentExsitTime<=0f) {
                OnDeath(false,true);
            }
        }
    }
    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);
        currentExsitTime = exsitTime;
    }

    /// <summary>
    /// Only slows down: speed drops by acceleration * fixedDeltaTime, clamped at 0, and the
    /// direction is kept. Speed 5 with acceleration 10 and a step of 0.02 gives 4.8.
    /// </summary>
    public override void OnMoving()
    {
        //无回头速度   速度越小 惯性越大
        rigidbody2D.velocity = Mathf.Max(0, rigidbody2D.velocity.magnitude - enemyData.acceleration * Time.fixedDeltaTime) * rigidbody2D.velocity.normalized;
    }
}
