/*
 * Support boss that heals nearby allies on a timer. After 5 seconds, and then every attackTime, a
 * coroutine runs comboCount rounds, and each round heals at most one collider on attackLayer
 * within attackRange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 月亮回血
/// </summary>
public class BossMoon : Enemy
{
    private float timer = 5; //释放技能计时器
    public LayerMask attackLayer;
    public int healPower;
    public float attackRange;
    public float comboCount;
    public float attackTime;

    protected override void Update()
    {
        base.Update();

        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }

        if (timer < 0)
        {
            // Adding attackTime keeps the overshoot, so the period does not drift.
            timer += attackTime;
            StartCoroutine(Skill());
        }
    }

    public IEnumerator Skill()
    {
        // comboCount is a float, so 2.5 gives three rounds (i = 0, 1, 2).
        for (int i = 0; i < comboCount; i++)
        {
            if (enemyState == EnemyState.Death) { break; }
            Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, attackRange, attackLayer);

            // When nothing is in range the round does not wait, so the remaining rounds run in the
            // same frame.
            if (enemies.Length != 0)
            {
                foreach (var item in enemies)
                {
                    var enemy = item.GetComponent<Enemy>();
                    // Only a damaged, living enemy qualifies, and the break limits each round to
                    // one heal: the first match in the overlap results.
                    if (enemy.MaxHealth > enemy.Health && enemy.Health > 0)
                    {
                        enemy.GainHp(healPower, true);
                        VFXManager.Instance.InitLineVFX(VFXManager.Instance.VFXData.lineVFXEnemy, transform.position, enemy.transform.position);
                        break;
                    }
                }

                AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);
                yield return new WaitForSeconds(0.1f);
            }
        }




    }

    public override void GetNextPos()
    {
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
