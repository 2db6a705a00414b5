/*
 * Charging boss that deals one area hit per life. The first collision contact after Init triggers
 * an effect, a sound, a screen shake and difficulty-based damage to every Tower on damageLayer
 * within damageRadio. Later contacts run only the base collision handling.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 指针向前冲锋
/// </summary>
public class BossPointer : Enemy
{
    public float damageRadio;
    public float explosionDamageExpert;
    public float explosionDamageHard;
    public float explosionDamageNormal;
    public LayerMask damageLayer;

    /// <summary>
    /// Set by the first contact; Init clears it so a pooled instance can strike again in its next
    /// life.
    /// </summary>
    private bool firstBounce;

    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);
        firstBounce = false;
    }


    protected override void OnCollisionStay2D(Collision2D collision)
    {
        // The base handling runs first on every contact, including the one that triggers the
        // strike.
        base.OnCollisionStay2D(collision);

        if (!firstBounce)
        {
            firstBounce = true;
            VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.pointerCollision, transform.position, damageRadio);
            AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.pointerCollsion);
            //屏幕震动
            ScreenVFXManager.Instance.ShakeScreen(1f, 0.05f);

            Collider2D[] targets = Physics2D.OverlapCircleAll(transform.position, damageRadio, damageLayer);

            foreach (var item in targets)
            {
                // Expert is the default and Hard or Normal replace it; the cast truncates, so 9.9
                // damage removes 9 hit points.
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
    }



    public override void GetNextPos()
    {
        // At the last path point the target is left as it is.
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
