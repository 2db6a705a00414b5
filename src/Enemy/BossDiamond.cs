/*
 * Boss that moves between targets like the other bosses and periodically buffs nearby enemies.
 * Update counts timer down in scaled time; the first Skill starts after 8 seconds, then every
 * attackTime seconds. Each Skill runs a short coroutine that grants enemyStateData to nearby
 * enemies.
 */
using System.Collections;
using UnityEngine;

public class BossDiamond : Enemy
{
    public LayerMask enemyLayer;
    public float attackTime = 6;
    private float timer = 8;
    public EnemyStateData_SO enemyStateData;
    public GameObject speedUpVFX;

    protected override void Update()
    {
        base.Update();
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }

        if (timer < 0)
        {
            // Adding attackTime keeps the overshoot. Example: timer -0.02 with attackTime 6
            // becomes 5.98.
            timer += attackTime;
            StartCoroutine(Skill());
        }
    }

    public IEnumerator Skill()
    {
        // The local countdown sets how long the skill lasts: 1.5 s normally, 1.2 on Hard, 0.9 on
        // Impossible, which is 15, 12 or 9 ticks of 0.1 s.
        var timer = 1.5f;
        if (Singleton<GameDataManager>.Instance.LevelDifficulty==Difficulty.Hard)
        {
            timer = 1.2f;
        }
        
        if (Singleton<GameDataManager>.Instance.LevelDifficulty==Difficulty.Impossible)
        {
            timer = 0.9f;
        }
        
        do
        {
            // The skill stops as soon as the boss dies.
            if (enemyState == EnemyState.Death)
            {
                yield break;
            }

            var nearEnemies = Physics2D.OverlapCircleAll(transform.position, 5, enemyLayer);
            foreach (var nearEnemy in nearEnemies)
            {
                var enemy = nearEnemy.GetComponent<Enemy>();
                // Bosses, this enemy itself and enemies that already have the state are skipped;
                // break limits each tick to at most one buffed enemy.
                if (enemy.enemyData.enemyBodyType != EnemyBodyType.Boss && enemy != this &&
                    !enemy.HasState(enemyStateData.enemyStateName))
                {
                    Singleton<VFXManager>.Instance.InitVFX(speedUpVFX, enemy.transform.position, Vector2.right);
                    enemy.AddState(enemyStateData, 12);
                    enemy.FlashAnime();
                    Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFXEnemy,
                        transform.position, enemy.transform.position, 0, 0.3f, 0.05f, 0.15f);
                    Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE,
                        Singleton<AudioManager>.Instance.audioData.enemyBouns);
                    break;
                }
                    
            }

            yield return new WaitForSeconds(0.1f);
            timer-=0.1f;
        } while (timer > 0);
    }

    public override void GetNextPos()//此时是能navigate到以圆圈为起点的下一个target
    {
        if (currentCount + 1 == targetList.Count)
        {
            return;
        }

        currentCount++;
        var angle = Random.Range(0f, 360f);
        // The next point lies up to 30% of the target's radio from its center, in a random
        // direction; at the last target nothing changes.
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
