/*
 * A wall that follows another transform. InitWall replaces Init: health is given directly, and the
 * followed transform, body type and two callbacks are stored, while no path or states are set.
 * Update only counts down invincibility, and FixedUpdate copies the followed position each physics
 * step, so the inherited steering never runs. Collisions go to colliderCallBack instead of
 * bouncing or hitting towers. On death, deathCallBack runs before the sound, the VFX and the
 * return to the pool; no kill is counted and no children spawn. InitWall must be called before the
 * first update, since followTarget and the callbacks are used there.
 */
using System;
using UnityEngine;

/// <summary>
/// 圆形敌人的护墙：跟随本体，承受伤害，碰撞交给本体处理
/// </summary>
public class EnemyWall : Enemy
{
    protected EnemyBodyType enemyWallBodyType;
    protected Transform followTarget;
    protected Action<EnemyWall> deathCallBack;
    protected Action<EnemyWall, Collision2D> colliderCallBack;

    /// <summary>
    /// Restores the scale and colour captured in Awake, as Init does.
    /// </summary>
    public virtual void InitWall(Vector3 position, int maxHealth, EnemyBodyType enemyWallBodyType, Transform followTarget, Action<EnemyWall> deathCallBack, Action<EnemyWall, Collision2D> colliderCallBack)
    {
        transform.position = position;
        MaxHealth = maxHealth;
        Health = maxHealth;
        this.enemyWallBodyType = enemyWallBodyType;
        this.followTarget = followTarget;
        this.deathCallBack = deathCallBack;
        this.colliderCallBack = colliderCallBack;
        enemyState = EnemyState.Moving;
        isReturnedToPool = false;
        invincibleTime = 0;
        transform.localScale = startScale;
        SetColor(enemyColor);
    }

    protected override void Update()
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }

        //无敌时间刷新
        if (invincibleTime > 0)
        {
            invincibleTime -= Time.deltaTime;
        }
    }

    protected override void FixedUpdate()
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }

        //跟随本体
        transform.position = followTarget.position;
    }

    protected override void OnCollisionStay2D(Collision2D collision)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }

        colliderCallBack(this, collision);
    }

    public override void GainHp(int value, bool canInit = true, bool byState = false)
    {
        // Only strictly negative values count as damage here; zero and heals change health with no
        // effects.
        if (value < 0)
        {
            if (invincibleTime > 0)
            {
                return;
            }

            Singleton<VFXManager>.Instance.InitEnemyDamageVFX(enemyWallBodyType, transform.position, Vector2.right, transform.localScale.x);
            DamageAnime(value);
        }

        Health = Mathf.Clamp(Health + value, 0, MaxHealth);
        if (Health <= 0)
        {
            OnDeath(canInit, true);
        }
    }

    public override void OnDeath(bool canInit, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        // Set before the callback, so a callback that calls OnDeath or GainHp again returns early.
        enemyState = EnemyState.Death;

        deathCallBack(this);

        //AudioManager
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);

        if (useVFX)
        {
            Singleton<VFXManager>.Instance.InitEnemyDeathVFX(enemyWallBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (!isReturnedToPool)
        {
            Singleton<PoolManager>.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
    }
}
