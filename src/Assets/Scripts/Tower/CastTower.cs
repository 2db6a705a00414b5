/*
 * A tower that targets the nearest visible enemy lying between minRange and just beyond
 * AttackRange, which leaves a dead zone close around it.
 */
using UnityEngine;

public class CastTower : Tower
{
    public float minRange;
    public override void SearchTarget()
    {
        lockTarget = null;
        var colliders = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // OverlapCircleAll returns colliders that touch the circle, so a collider's centre can sit
        // past AttackRange. The 0.568 margin lets those enemies still be chosen.
        float distance = AttackRange + 0.568f;
        foreach (var collider in colliders)
        {
            // Enemies for which CheckHide is true, between the tower and their predicted position,
            // are skipped.
            if (CheckHide(transform.position, collider.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, collider.transform.position) / BulletSpeed)))
                continue;
            var dis = Vector2.Distance(transform.position, collider.transform.position);
            if (dis <= distance && dis >= minRange)
            {
                distance = dis;
                lockTarget = collider.transform;
            }
        }

        if (TargetExsit(lockTarget))
            TowerActiveState = TowerActiveState.Attack;
    }
}
