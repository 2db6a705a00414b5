/*
 * Boss that spawns a burst of skillInit enemies at its position on a repeating timer, passing on
 * its strength multiplier, path list and current path index. The burst starts from spawnCount and
 * is reduced by a per-difficulty amount; Expert uses the full count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 四边形生怪
/// </summary>
public class BossQuadrangle : Enemy
{
    public GameObject skillInit;

    public float attackTime = 7; // 攻击间隔

    /// <summary>
    /// The first burst comes after 10 seconds, and later ones every attackTime.
    /// </summary>
    private float timer = 10;  // 释放技能计时器

    public int spawnDecreaseHard;
    public int spawnDecreaseNormal;
    public int spawnCount = 12;

    protected override void Update()
    {
        base.Update();

        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }

        if (timer < 0)
        {
            timer += attackTime;
            StartCoroutine(Skill());
        }
    }

    public IEnumerator Skill()
    {
        // For example, spawnCount 12 with spawnDecreaseHard 4 gives 8 on Hard, so the countdown
        // below starts at 0.8; a result of zero or less spawns nothing.
        int realspwanCount = spawnCount;
        if (GameDataManager.Instance.LevelDifficulty == Difficulty.Hard)
        {
            realspwanCount -= spawnDecreaseHard;
        }
        else if (GameDataManager.Instance.LevelDifficulty == Difficulty.Normal)
        {
            realspwanCount -= spawnDecreaseNormal;
        }
        for (float timer = realspwanCount / 10f; timer > 0; timer -= 0.1f)
        {
            var enemy = PoolManager.Instance.GetObject(skillInit).GetComponent<Enemy>();
            enemy.Init(transform.position, strengthMulRate, targetList, currentCount, true);
            enemy.FlashAnime();
            AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);

            // Spawns are spaced 0.1 seconds apart, matching the 0.1 countdown step.
            yield return new WaitForSeconds(0.1f);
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
