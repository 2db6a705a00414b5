/*
 * Boss that fires fans of bullets. On a repeating timer a coroutine shoots a series of rotating
 * volleys, and on death with initKids it fires one more fan. Every bullet goes through Shoot,
 * which takes it from the pool and gives it difficulty-based damage and bulletSpeed. The volley
 * loop checks the death state each round, so volleys stop once the boss dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 六角星发射
/// </summary>
public class BossHexagram : Enemy
{
    /// <summary>
    /// The first volley series starts after 4 seconds, then repeats every attackTime.
    /// </summary>
    private float timer = 4; //释放技能计时器

    public GameObject bulletPrefab; //子弹prefab
    public float bulletDamageExpert;
    public float bulletDamageHard;
    public float bulletDamageNormal;
    public float bulletSpeed = 8;  //子弹速度
    public int bulletNumber;  //发射数量
    public float bulletIntervalAngle;  //发射角度间隔

    public float attackTime = 5; // 攻击间隔

    public int bulletNumberSkill;  //发射数量
    public float bulletIntervalAngleSkill;  //发射角度间隔

    protected override void Update()
    {
        base.Update();

        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }

        if (timer < 0)
        {
            // Adding attackTime keeps the overshoot below zero, so the period does not drift.
            timer += attackTime;
            StartCoroutine(Skill());
        }
    }

    public IEnumerator Skill()
    {
        int i = 0;
        // i runs from 0 to cnt inclusive, so Expert gives 11 volleys, Hard 8 and Normal 5.
        int cnt = 10;
        if (GameDataManager.Instance.LevelDifficulty == Difficulty.Hard)
        {
            cnt = 7;
        }
        else if (GameDataManager.Instance.LevelDifficulty == Difficulty.Normal)
        {
            cnt = 4;
        }
        while (i <= cnt)
        {
            if (enemyState == EnemyState.Death) { yield break; }
            for (int j = 0; j < bulletNumberSkill; j++)
            {
                int mid = bulletNumberSkill / 2;
                if (bulletNumberSkill % 2 == 1)
                {
                    // With an odd count the fan is centred on the middle bullet: 3 bullets 20
                    // degrees apart aim at -20, 0 and 20 degrees. Each volley i is turned a
                    // further i*10 degrees from transform.right.
                    Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngleSkill * (j - mid), Vector3.forward) * Quaternion.AngleAxis(i * 10, Vector3.forward) * transform.right);
                }
                else
                {
                    // With an even count the half-step shift keeps the fan symmetric: 4 bullets 20
                    // degrees apart aim at -30, -10, 10 and 30.
                    Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngleSkill * (j - mid) + bulletIntervalAngleSkill / 2, Vector3.forward) * Quaternion.AngleAxis(i * 10, Vector3.forward) * transform.right);
                }
            }

            AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);
            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    public override void OnDeath(bool initKids, bool useVFX)
    {
        if (enemyState == EnemyState.Death) { return; }

        enemyState = EnemyState.Death;

        if (initKids)
        {
            Explosion();
        }

        // This sound plays on every death, whether or not the fan fires, and the death sound
        // follows it.
        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);

        LevelDataManager.Instance.EnemyKillCount += 1;

        //结束状态
        RemoveAllState();
        // 播放死亡音效
        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyDeath);


        // Unlike the explosion boss, the death effect shows whenever useVFX is set, even when the
        // fan fires.
        if (useVFX)
        {
            VFXManager.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (initKids)
        {
            InitOnDeath();
        }

        if (!isReturnedToPool)
        {
            PoolManager.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
    }

    public virtual void Explosion()
    {
        for (int i = 0; i < bulletNumber; i++)
        {
            int mid = bulletNumber / 2;
            if (bulletNumber % 2 == 1)
            {
                // Uses the same fan spacing as the skill volleys, but without the per-volley
                // rotation.
                Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngle * (i - mid), Vector3.forward) * transform.right);
            }
            else
            {
                Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngle * (i - mid) + bulletIntervalAngle / 2, Vector3.forward) * transform.right);
            }

        }
    }

    /// <summary>
    /// 射击普通子弹
    /// </summary>
    public virtual void Shoot(GameObject bulletObject, Vector2 dir)
    {
        var bullet = PoolManager.Instance.GetObject(bulletObject);
        float bulletDamage = bulletDamageExpert;

        if (GameDataManager.Instance.LevelDifficulty == Difficulty.Hard)
        {
            bulletDamage = bulletDamageHard;
        }
        else if (GameDataManager.Instance.LevelDifficulty == Difficulty.Normal)
        {
            bulletDamage = bulletDamageNormal;
        }
        // The float damage is truncated to int, and the speed is applied to the normalized
        // direction, so the length of dir does not matter.
        bullet.GetComponent<Bullet>().Init(null, transform.position, dir.normalized * bulletSpeed, (int)bulletDamage, 0, 0, 10, null);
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
