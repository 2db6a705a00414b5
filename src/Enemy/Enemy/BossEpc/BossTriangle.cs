/*
 * Plain boss with no skill; like the square and the hexagon, it only overrides path steering.
 */
using UnityEngine;

/// <summary>
/// 三角形
/// </summary>
public class BossTriangle : Enemy
{
    public override void GetNextPos()
    {
        // At the last point the target stays; with 4 points and currentCount 3 the method returns.
        if (currentCount + 1 == targetList.Count) { return; }
        ++currentCount;
        float angle = Random.Range(0f, 360f);
        float offsetRadio = targetList[currentCount].radio * Random.Range(0f, 0.3f);
        targetPosition = targetList[currentCount].transform.position + new Vector3(offsetRadio * Mathf.Cos(angle), offsetRadio * Mathf.Sin(angle), 0);
    }

    protected override void OnBounce(Collision2D collision)
    {
        initSpeed = false;
        CheckPathPoint();
    }
}
