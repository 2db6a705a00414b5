/*
 * Boss whose shield subtracts a flat amount from every damage value not caused by a state. It
 * moves between targets like the other bosses.
 */
using UnityEngine;

public class BossElliptic : Enemy
{
    public int shield;

    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        if (value < 0 && !bystate)
        {
            // Example with shield 5: -8 becomes -3, and -3 becomes min(2, 0) = 0, so a weak hit
            // never turns into healing.
            value = Mathf.Min(value + shield, 0);
        }
        base.GainHp(value, canInit, bystate);
    }
    public override void GetNextPos() //此时是能navigate到以圆圈为起点的下一个target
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

    protected override void OnBounce(Collision2D collision)
    {
        initSpeed = false;
        CheckPathPoint(true);
    }
}
