/*
 * Defines the large enemy variants, each a subclass of Enemy that overrides only the hooks it
 * changes: damage intake (GainHp), death (OnDeath and InitOnDeath), Init, per-frame timing and
 * movement. Several variants replace OnDeath entirely and run their own sequence: mark Death,
 * count the kill, clear states, play sound and VFX, spawn children, then push the object back to
 * the pool once. Damage these enemies deal is chosen by level difficulty, with the Expert value
 * used for any difficulty other than Hard or Normal. Objects come from and return to the shared
 * PoolManager, so Init has to reset every per-life field.
 */
using DamageNumbersPro;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Surrounds the enemy with two pooled EnemyWall objects whose deaths and collisions come back
/// through DeathCallBack and ColliderCallBack; the two flags track which walls are still alive so
/// OnDeath forwards death only to those.
/// </summary>
public class LargeCircal : Enemy
{
    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        // Passes false for the init animation whatever the caller asked for.
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, false);

        //EnemyWall Init
        enemyWall1 = Singleton<PoolManager>.Instance.GetObject(enemyWallPrefab1).GetComponent<EnemyWall>();
        enemyWall2 = Singleton<PoolManager>.Instance.GetObject(enemyWallPrefab2).GetComponent<EnemyWall>();

        // Walls get 1.5x and 0.5x of this enemy's MaxHealth, truncated to int (MaxHealth 100 gives
        // 150 and 50), and a body type one enum step below this enemy's own.
        enemyWall1.InitWall(transform.position, (int)(MaxHealth * 1.5f), (EnemyBodyType)((int)enemyData.enemyBodyType - 1), transform, DeathCallBack, ColliderCallBack);
        enemyWall2.InitWall(transform.position, (int)(MaxHealth * 0.5f), (EnemyBodyType)((int)enemyData.enemyBodyType - 1), transform, DeathCallBack, ColliderCallBack);

        // Set after InitWall so each reuse of the pooled enemy starts with both walls counted as
        // alive until DeathCallBack clears them.
        wallExsit1 = true;
        wallExsit2 = true;
    }
    public override void OnDeath(bool initKids, bool useVFX)
    {
        base.OnDeath(initKids, useVFX);
        // Walls that already reported their own death are skipped, so a wall is not sent OnDeath
        // twice.
        if (wallExsit1)
        {
            enemyWall1.OnDeath(initKids, useVFX);
        }
        if (wallExsit2)
        {
            enemyWall2.OnDeath(initKids, useVFX);
        }
    }
    /// <summary>
    /// Called by a wall when it dies; matches by reference, so a wall not owned by this enemy
    /// changes nothing.
    /// </summary>
    public void DeathCallBack(EnemyWall enemyWall)
    {
        if (enemyWall == enemyWall1)
        {
            wallExsit1 = false;
        }
        if(enemyWall == enemyWall2)
        {
            wallExsit2 = false;
        }
    }
    public void ColliderCallBack(EnemyWall enemyWall, Collision2D collision)
    {
        // Once this enemy is dead, wall contacts no longer bounce it or hurt towers.
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        // The bounce happens before the cooldown check, so a wall contact during cooldown still
        // bounces the enemy without dealing damage.
        OnBounce(collision);
        if (collision.gameObject.layer == towerLayer)
        {
            if (attackCooldown > 0)
            {
                return;
            }
            // Damage is credited to the wall that touched the tower, and a collider on the tower
            // layer is expected to carry a Tower component. attackCooldown is a single field, so a
            // hit by either wall blocks the other until it runs out.
            collision.gameObject.GetComponent<Tower>().GainHp(-enemyData.attackPower, TowerDamageType.EnemyBody, enemyWall);
            attackCooldown = enemyData.attackTime;
        }
    }
    public GameObject enemyWallPrefab1;
    public GameObject enemyWallPrefab2;

    private EnemyWall enemyWall1;
    private EnemyWall enemyWall2;

    private bool wallExsit1;
    private bool wallExsit2;
}
/// <summary>
/// Takes its layer, fade and bounce behaviour from Cloud unchanged.
/// </summary>
public class LargeCloud : Cloud
{

}
public class LargeDiamond : Enemy
{

}
public class LargeDroplet : Enemy
{
    /// <summary>
    /// Caps a single direct hit at maxDamage: with maxDamage 20 a value of -35 becomes -20 while
    /// -12 passes as is. State damage (bystate true), calls with canInit false and healing pass
    /// through uncapped.
    /// </summary>
    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        if (canInit && !bystate && value < -maxDamage)
        {
            value = -maxDamage;
        }
        base.GainHp(value, canInit, bystate);
    }
    public int maxDamage = 20;
}
public class LargeElliptic : Enemy
{
    public int shield;

    /// <summary>
    /// Subtracts shield from every non-state hit without ever turning damage into healing: shield 5
    /// turns -8 into -3 and -3 into 0. Healing and state damage are not reduced.
    /// </summary>
    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        if (value < 0 && !bystate)
        {
            value = Mathf.Min(value + shield, 0);
        }
        base.GainHp(value, canInit, bystate);
    }
}
public class LargeExplosion: Enemy
{
    /// <summary>
    /// Replaces the base death without calling it. The Death check plus the immediate state change
    /// make a second call return early, so the explosion, kill count and pool push happen once per
    /// life.
    /// </summary>
    public override void OnDeath(bool initKids, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        enemyState = EnemyState.Death;

        // The blast only happens when death may spawn effects; with initKids false the enemy just
        // dies without exploding.
        if (initKids)
        {
            //Vfx
            Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosion, transform.position, explosionRadio);

            //Audio
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);

            //Damage Tower
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, explosionRadio, damageLayer);

            // Every collider on damageLayer inside explosionRadio takes the full damage with no
            // falloff by distance, and each is expected to have a Tower component.
            foreach (var collider2D in collider2Ds)
            {
                //Init damage number
                float value = explosionDamageExpert;

                // Expert is the default and Hard or Normal override it; the cast below truncates
                // toward zero, so 12.7 deals 12.
                if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Hard)
                {
                    value = explosionDamageHard;
                }
                if(Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Normal)
                {
                    value = explosionDamageNormal;
                }

                collider2D.GetComponent<Tower>().GainHp(-(int)value, TowerDamageType.EnemyExplose);                       
            } 
        }
        // Counted whether or not the blast happened.
        Singleton<LevelDataManager>.Instance.EnemyKillCount++;

        RemoveAllState();

        //AudioManager
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);

        // The regular death VFX is skipped when the explosion VFX has already played.
        if (useVFX && !initKids)
        {
            Singleton<VFXManager>.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (initKids)
        {
            InitOnDeath();
        }

        // The flag keeps the object from being pushed into the pool twice.
        if (!isReturnedToPool)
        {
            Singleton<PoolManager>.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
    }
    /// <summary>
    /// Radius used both for the explosion VFX and for the tower overlap test.
    /// </summary>
    public float explosionRadio;

    public float explosionDamageExpert;

    public float explosionDamageHard;

    public float explosionDamageNormal;

    public LayerMask damageLayer;
}
public class LargeFortress : Enemy
{

}
public class LargeHexagon : Enemy
{

}
public class LargeHexagram : Enemy
{
    /// <summary>
    /// Same one-shot death guard as the explosion variant, but the burst is a fan of bullets fired
    /// before the kill is counted, and the death VFX follows useVFX alone.
    /// </summary>
    public override void OnDeath(bool initKids, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }

        enemyState = EnemyState.Death;

        if (initKids)
        {
            Explosion();
        }

        Singleton<LevelDataManager>.Instance.EnemyKillCount++;
        RemoveAllState();

        //AudioManager
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);

        if (useVFX)
        {
            Singleton<VFXManager>.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (initKids)
        {
            InitOnDeath();
        }

        if (!isReturnedToPool)
        {
            Singleton<PoolManager>.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;

    }

    public virtual void Explosion()
    {
        // Fires bulletNumber shots centred on transform.right, spaced bulletIntervalAngle degrees
        // apart. Odd count 5 at 15 degrees gives mid 2 and angles -30, -15, 0, 15, 30; even count
        // 4 at 20 gives offsets -2 to 1 times 20 plus 10, so -30, -10, 10, 30, keeping the fan
        // symmetric with no centre shot.
        for (int i = 0; i < bulletNumber; i++)
        {
            int mid = bulletNumber / 2;

            if (bulletNumber % 2 == 1)
            {
                Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngle * (i - mid), Vector3.forward) * transform.right);
            }
            else
            {
                Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngle * (i - mid) + bulletIntervalAngle / 2f, Vector3.forward) * transform.right);
            }
        }
    }
    public virtual void Shoot(GameObject bulletObject, Vector2 dir)
    {
        // Takes a bullet from the pool and launches it from this enemy's position at bulletSpeed
        // along dir; damage is picked by difficulty as in the explosion variants and truncated to
        // int.
        GameObject bullet = Singleton<PoolManager>.Instance.GetObject(bulletObject);

        float value = bulletDamageExpert;

        if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Hard)
        {
            value = bulletDamageHard;
        }
        if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Normal)
        {
            value = bulletDamageNormal;
        }

        bullet.GetComponent<Bullet>().Init(null, transform.position, dir.normalized * bulletSpeed, (int)value, 0, 0, 10, null);
    }

    public float bulletSpeed = 8f;

    public GameObject bulletPrefab;

    public float bulletDamageExpert;

    public float bulletDamageHard;

    public float bulletDamageNormal;

    public int bulletNumber;

    public int bulletIntervalAngle;
}
public class LargeMoon : Enemy
{
    public override void OnDeath(bool initKids, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        enemyState = EnemyState.Death;

        // With initKids the Moon heals nearby allies instead of damaging anything.
        if (initKids)
        {
            Explosion();
        }

        Singleton<LevelDataManager>.Instance.EnemyKillCount++;

        RemoveAllState();

        //AudioManager
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);

        if (useVFX)
        {
            Singleton<VFXManager>.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (initKids)
        {
            InitOnDeath();
        }

        if (!isReturnedToPool)
        {
            Singleton<PoolManager>.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
    }
    /// <summary>
    /// Heals enemies on attackLayer within attackRange over comboCount rounds. Each round heals
    /// only the first collider, in the order OverlapCircleAll returned them, whose enemy is alive
    /// and below MaxHealth; later rounds can pick the same enemy again. Example: comboCount 3 and
    /// healPower 10 with one hurt ally in range gives that ally every heal while it stays below
    /// MaxHealth.
    /// </summary>
    public virtual void Explosion()
    {
        // Attack nearby enemy
        Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, attackRange, attackLayer);

        // With no enemies in range there are no heals, lines or sounds.
        if(collider2Ds.Length == 0)
        {
            return;
        }

        for (int count = comboCount; count != 0; count--)
        {
            foreach (var collider2d in collider2Ds)
            {
                // Every collider on attackLayer is expected to have an Enemy component.
                Enemy enemy = collider2d.GetComponent<Enemy>();
                if (enemy.MaxHealth > enemy.Health && enemy.Health>0)
                {
                    enemy.GainHp(healPower, true);
                    Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFXEnemy, transform.position, enemy.transform.position, lifeTime: 0.3f);
                    break;
                }
            }
            // The sound plays once per round, even in a round where no enemy needed healing.
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        }
    }
    public LayerMask attackLayer;
    public int healPower;
    public float attackRange;
    public int comboCount;
}
public class LargePointer : Enemy
{
    public float damageRadio;

    public float explosionDamageExpert;

    public float explosionDamageHard;

    public float explosionDamageNormal;

    public LayerMask damageLayer;

    private bool firstBounce;

    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);
        // Reset on every Init because a pooled object keeps the flag from its previous life.
        firstBounce = false;
    }
    /// <summary>
    /// Explodes on the first collision contact of each life, whatever it touches; later contacts
    /// only run the base handling. The blast damages every Tower on damageLayer within damageRadio
    /// by the difficulty-chosen value.
    /// </summary>
    protected override void OnCollisionStay2D(Collision2D collision)
    {
        base.OnCollisionStay2D(collision);

        if (!firstBounce)
        {
            firstBounce = true;
            //Vfx
            Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosion, transform.position, damageRadio);

            //Audio
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);

            //Damage Tower
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, damageRadio, damageLayer);
            foreach (var collider2D in collider2Ds)
            {
                //Init damage number
                float value = explosionDamageExpert;

                if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Hard)
                {
                    value = explosionDamageHard;
                }
                if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Normal)
                {
                    value = explosionDamageNormal;
                }
                collider2D.GetComponent<Tower>().GainHp(-(int)value, TowerDamageType.EnemyExplose);
            }
        }
    }
}
public class LargeQuadrangle : Enemy
{
    /// <summary>
    /// Spawns each initOnDeath entry's prefab iniNumber times, reduced on Hard or Normal by the
    /// matching decrease: iniNumber 4 with spawnDecreaseHard 1 gives 3 on Hard and 4 on Expert. A
    /// result of zero or less spawns nothing.
    /// </summary>
    public override void InitOnDeath()
    {
        if (enemyData.initOnDeath.Count == 0)
        {
            return;
        }

        foreach (var item in enemyData.initOnDeath)
        {
            int spawnNumber = item.iniNumber;

            if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Hard)
            {
                spawnNumber -= spawnDecreaseHard;
            }
            if (Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Normal)
            {
                spawnNumber -= spawnDecreaseNormal;
            }

            for (int i = 0; i < spawnNumber; i++)
            {
                // Children start at this position with the parent's strength rate, target list and
                // count, and with useInitSpeed true.
                Singleton<PoolManager>.Instance.GetObject(item.initPrefab).GetComponent<Enemy>().Init(transform.position, strengthMulRate, targetList, currentCount, true);
            }
        }
    }

    public int spawnDecreaseHard;

    public int spawnDecreaseNormal;
}
public class LargeSquare : Enemy
{

}
public class LargeStar : Enemy
{
    /// <summary>
    /// Every damaging hit with canInit true spawns spawnCount copies of skillSpawn, state damage
    /// included since bystate is not checked. The check runs after base applies the hit, so a hit
    /// that leaves the Star in Death state spawns nothing, and healing never spawns.
    /// </summary>
    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        base.GainHp(value, canInit, bystate);

        if (canInit && value < 0 && enemyState != EnemyState.Death)
        {
            for (int i = 0; i < spawnCount; i++)
            {
                Enemy enemy = Singleton<PoolManager>.Instance.GetObject(skillSpawn).GetComponent<Enemy>();
                enemy.Init(transform.position, strengthMulRate, targetList, currentCount, true);
                // Each spawn plays its flash animation right after Init.
                enemy.FlashAnime();

            }
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        }
    }
    public GameObject skillSpawn;

    public int spawnCount;
}
public class LargeTrapezoid : Enemy
{
    public float exsitTime;

    private float currentExsitTime;

    /// <summary>
    /// Counts currentExsitTime down each frame; on the frame it reaches zero or below, the enemy
    /// dies with VFX and without spawning children. The count then stays non-positive, so this
    /// fires once per life, and an exsitTime of zero or less never starts the timer.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        //存在時間
        if(currentExsitTime > 0)
        {
            currentExsitTime -= Time.deltaTime;
            if(currentExsitTime <= 0)
            {
                OnDeath(canInit: false, useVFX: true);
            }
        }
    }

    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);
        // Restarts the lifetime on each reuse from the pool.
        currentExsitTime = exsitTime;
    }

    public override void OnMoving()
    {
        // Replaces movement with pure deceleration: speed drops by acceleration times
        // fixedDeltaTime and is clamped at zero while direction is kept. Speed 5 with acceleration
        // 2 and step 0.02 becomes 4.96; once stopped, normalized is zero and the enemy stays
        // still.
        rigidbody2D.velocity = Mathf.Max(0, rigidbody2D.velocity.magnitude - enemyData.acceleration * Time.fixedDeltaTime) * rigidbody2D.velocity.normalized;
    }
}
public class LargeTriangle : Enemy
{

}
