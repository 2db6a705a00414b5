/*
 * Boss whose death, when initKids is true, blasts every collider on damageLayer within
 * explosionRadio and deals difficulty-based damage to each one as a Tower. After that it runs the
 * usual kill count, sounds, pooling and on-death spawns. It steers toward random points near each
 * path target, in the same way as the other bosses in this folder.
 */
using UnityEngine;

/// <summary>
/// 爆炸生成
/// </summary>
public class BossExplosion : Enemy
{
    public float explosionRadio;
    public float explosionDamageExpert;
    public float explosionDamageHard;
    public float explosionDamageNormal;
    public LayerMask damageLayer;

    public override void OnDeath(bool initKids, bool useVFX)
    {
        // Stops a second death in the same life, so the kill count, sounds and pool push happen
        // only once.
        if (enemyState == EnemyState.Death) { return; }

        enemyState = EnemyState.Death;
        if (initKids)
        {
            VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosion, transform.position, explosionRadio);
            AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);
            Collider2D[] targets = Physics2D.OverlapCircleAll(transform.position, explosionRadio, damageLayer);
            foreach (var item in targets)
            {
                // Expert damage is the default and Hard or Normal replace it; the cast truncates,
                // so 12.7 removes 12 hit points.
                float damage = explosionDamageExpert;
                if (GameDataManager.Instance.LevelDifficulty == Difficulty.Hard)
                {
                    damage = explosionDamageHard;
                }
                else if (GameDataManager.Instance.LevelDifficulty == Difficulty.Normal)
                {
                    damage = explosionDamageNormal;
                }
                item.GetComponent<Tower>().GainHp(-(int)damage, TowerDamageType.EnemyExplose);
            }
        }

        LevelDataManager.Instance.EnemyKillCount += 1;

        //结束状态
        RemoveAllState();
        // 播放死亡音效
        AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyDeath);

        // The regular death effect shows only when no explosion was drawn, so the two effects do
        // not overlap.
        if (useVFX && !initKids)
        {
            VFXManager.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }


        if (initKids)
        {
            InitOnDeath();
        }

        // isReturnedToPool keeps the object from being pushed into the pool twice.
        if (!isReturnedToPool)
        {
            PoolManager.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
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
