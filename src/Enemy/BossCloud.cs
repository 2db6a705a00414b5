/*
 * A cloud whose GetNextPos moves on to the next target and aims at a random point up to 30% of
 * that target's radio from its center. At the last target it stops advancing.
 */
using UnityEngine;

public class BossCloud : Cloud
{
    public override void GetNextPos()//此时是能navigate到以圆圈为起点的下一个target
    {
        if (currentCount + 1 == targetList.Count)
        {
            return;
        }

        currentCount++;
        var angle = Random.Range(0f, 360f);
        var distanced = targetList[currentCount].radio * Random.Range(0f, 0.3f);
        targetPosition = targetList[currentCount].transform.position + new Vector3(distanced * Mathf.Cos(angle),
            distanced * Mathf.Sin(angle), 0);
    }
}
