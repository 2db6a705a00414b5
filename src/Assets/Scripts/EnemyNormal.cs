/*
 * Defines the normal-size enemy variants plus the Cloud class that LargeCloud also derives from.
 * Each variant overrides only the Enemy hooks it changes: damage intake, death handling and
 * spawned children, Init, per-frame timing, movement or bounce response. Variants that replace
 * OnDeath run their own sequence with a one-shot Death guard, a kill count, state cleanup, sound
 * and VFX, child spawning and a single push back to the PoolManager. Damage they deal is picked by
 * level difficulty, with the Expert value used for anything but Hard or Normal, and pooled reuse
 * means Init resets each per-life field.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guards itself with one pooled EnemyWall that has 1.2x this enemy's MaxHealth, truncated
/// (MaxHealth 50 gives 60), and a body type one enum step below its own.
/// </summary>
public class NormalCircal : Enemy
{
    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        // The init animation is always turned off for this enemy.
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, false);

        //EnemyWall Init
        enemyWall = Singleton<PoolManager>.Instance.GetObject(enemyWallPrefab).GetComponent<EnemyWall>();

        enemyWall.InitWall(transform.position, (int)(MaxHealth * 1.2f), (EnemyBodyType)((int)enemyData.enemyBodyType - 1), transform, DeathCallBack, ColliderCallBack);


        // Cleared by DeathCallBack when the wall dies, so OnDeath forwards death only to a live
        // wall.
        wallExsit = true;
    }
    public override void OnDeath(bool initKids, bool useVFX)
    {
        base.OnDeath(initKids, useVFX);
        if (wallExsit)
        {
            enemyWall.OnDeath(initKids, useVFX);
        }
    }
    public void DeathCallBack(EnemyWall enemyWall)
    {
        // The parameter shadows the field, so the field is reached through this; a wall other than
        // the owned one is ignored.
        if (enemyWall == this.enemyWall)
        {
            wallExsit = false;
        }
    }
    public void ColliderCallBack(EnemyWall enemyWall, Collision2D collision)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        // Wall contacts act as this enemy's own body contacts: it bounces first, then damages a
        // tower only when attackCooldown has run out, crediting the wall and restarting the
        // cooldown.
        OnBounce(collision);
        if (collision.gameObject.layer == towerLayer)
        {
            if (attackCooldown > 0)
            {
                return;
            }
            collision.gameObject.GetComponent<Tower>().GainHp(-enemyData.attackPower, TowerDamageType.EnemyBody, enemyWall);
            attackCooldown = enemyData.attackTime;
        }
    }
    public GameObject enemyWallPrefab;

    private EnemyWall enemyWall;

    private bool wallExsit;
}
/// <summary>
/// A translucent enemy that starts each life on the EnemyWall layer at alpha 0.35 and can be moved
/// to the Enemy layer at alpha 0.571 with SetOtherLayer; hasState records which of the two it is
/// in.
/// </summary>
public class Cloud : Enemy
{
    public bool HasLayerState => hasState;
    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);

        // Set state layer
        gameObject.layer = LayerMask.NameToLayer("EnemyWall");

        // A zero-duration DOFade sets the alpha at once instead of tweening it.
        spriteRenderer.DOFade(0.35f, 0);

        hasState = true;
    }

    /// <summary>
    /// Only Init moves the Cloud back to the EnemyWall layer after this.
    /// </summary>
    public void SetOtherLayer()
    {
        // Set state layer
        gameObject.layer = LayerMask.NameToLayer("Enemy");

        spriteRenderer.DOFade(0.571f, 0);

        hasState = false;
    }
    /// <summary>
    /// Suppressed, so a request to flash a Cloud does nothing.
    /// </summary>
    public override void FlashAnime()
    {
        return;
    }

    /// <summary>
    /// Replaces the base bounce: it only leaves initial-speed mode and rechecks the path point.
    /// </summary>
    protected override void OnBounce(Collision2D collision)
    {
        initSpeed = false;
        CheckPathPoint();
    }
    private bool hasState = true;
}
public class NormalCloud : Cloud
{

}
public class NormalDiamond : Enemy
{

}
public class NormalDroplet : Enemy
{
    /// <summary>
    /// Limits one direct hit to maxDamage; maxDamage 20 turns -50 into -20. Healing, state damage
    /// and calls with canInit false are left untouched.
    /// </summary>
    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        if(canInit && !bystate && value < -maxDamage)
        {
            value = -maxDamage;
        }
        base.GainHp(value, canInit, bystate);
    }
    public int maxDamage = 20;
}
public class NormalElliptic : Enemy
{
    public int shield;

    /// <summary>
    /// Flat shield reduction on every non-state hit, floored at zero so the shield never heals:
    /// shield 4 turns -10 into -6 and -2 into 0.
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
public class NormalExplosion : Enemy
{
    /// <summary>
    /// Replaces the base death without calling it; the Death guard at the top makes repeat calls
    /// return, so the blast, kill count and pool push happen once per life.
    /// </summary>
    public override void OnDeath(bool initKids, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        enemyState = EnemyState.Death;

        // Only a death that may spawn children explodes; any other death skips straight to the
        // cleanup below.
        if (initKids)
        {
            //Vfx
            Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosion, transform.position, explosionRadio);

            //Audio
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);

            //Damage Tower
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, explosionRadio, damageLayer);

            // Each collider on damageLayer within explosionRadio takes the same damage regardless
            // of distance and must carry a Tower component.
            foreach (var collider2D in collider2Ds)
            {
                //Init damage number
                float value = explosionDamageExpert;

                // Expert value unless the difficulty is Hard or Normal; the int cast truncates, so
                // 9.9 deals 9.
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
        Singleton<LevelDataManager>.Instance.EnemyKillCount++;

        RemoveAllState();

        //AudioManager
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);

        // When the explosion VFX has played, the normal death VFX is not added on top.
        if (useVFX && !initKids)
        {
            Singleton<VFXManager>.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (initKids)
        {
            InitOnDeath();
        }

        // Keeps the same object from being pushed into the pool twice.
        if (!isReturnedToPool)
        {
            Singleton<PoolManager>.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
    }
    public float explosionRadio;

    public float explosionDamageExpert;

    public float explosionDamageHard;

    public float explosionDamageNormal;

    public LayerMask damageLayer;
}
public class NormalFortress : Enemy
{

}
/// <summary>
/// Cannot be hurt or killed through these paths: KillSelf does nothing and every GainHp call
/// reaches the base with value 0, healing included.
/// </summary>
public class NormalGhost : Enemy
{
    // Override to can't be killed
    public override void KillSelf(bool useVFX)
    {
        return;
    }

    // Override to can't be killed
    public override void GainHp(int value, bool canInit = true, bool byState = false)
    {
        if (value != 0)
        {
            value = 0;
        }
        // The base call still runs, always with a zero change.
        base.GainHp(value, canInit, byState);
    }

    // Set Rotation to Identity
    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);
        // Set after base.Init, so the Ghost starts each life unrotated.
        transform.rotation = Quaternion.identity;
    }
}
public class NormalHexagon : Enemy
{

}
public class NormalHexagram : Enemy
{
    /// <summary>
    /// One-shot death like the explosion variant; with initKids the bullet fan is fired before the
    /// kill is counted, and the death VFX depends on useVFX alone.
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
        // Spreads bulletNumber shots around transform.right at bulletIntervalAngle steps. Odd
        // count 3 at 30 degrees: mid 1, angles -30, 0, 30. Even count 2 at 30: offsets -1 and 0
        // times 30 plus 15, so -15 and 15, centring the fan without a straight shot.
        for(int i = 0; i < bulletNumber; i++)
        {
            int mid = bulletNumber / 2;

            if(bulletNumber % 2 == 1)
            {
                Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngle * (i - mid), Vector3.forward) * transform.right);
            }
            else
            {
                Shoot(bulletPrefab, Quaternion.AngleAxis(bulletIntervalAngle * (i - mid)+ bulletIntervalAngle/2f, Vector3.forward) * transform.right);
            }
        }
    }
    public virtual void Shoot(GameObject bulletObject, Vector2 dir)
    {
        // Pulls a bullet from the pool and launches it from this position at bulletSpeed along dir
        // normalized, so the length of dir does not matter.
        GameObject bullet = Singleton<PoolManager>.Instance.GetObject(bulletObject);

        float value = bulletDamageExpert;

        if(Singleton<GameDataManager>.Instance.LevelDifficulty == Difficulty.Hard)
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
public class NormalMoon : Enemy
{
    public override void OnDeath(bool initKids, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        enemyState = EnemyState.Death;

        // Death with initKids heals allies rather than hurting towers.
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
    /// Runs comboCount healing rounds over enemies on attackLayer within attackRange; each round
    /// heals just the first one, in overlap order, that is alive and below MaxHealth, so a single
    /// hurt ally can take every round. A comboCount of 0 runs no rounds.
    /// </summary>
    public virtual void Explosion()
    {
        // Attack nearby enemy
        Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, attackRange, attackLayer);

        if (collider2Ds.Length == 0)
        {
            return;
        }

        for (int count = comboCount; count != 0; count--)
        {
            foreach (var collider2d in collider2Ds)
            {
                // Colliders on attackLayer are expected to carry an Enemy component.
                Enemy enemy = collider2d.GetComponent<Enemy>();
                if (enemy.MaxHealth > enemy.Health && enemy.Health > 0)
                {
                    enemy.GainHp(healPower);
                    Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFXEnemy , transform.position, enemy.transform.position, lifeTime: 0.3f);
                    break;
                }
            }
            // Played every round, even when the round found nobody to heal.
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        }
    }
    public LayerMask attackLayer;
    public int healPower;
    public float attackRange; 
    public int comboCount;
}
public class NormalPointer : Enemy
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
        // Re-armed on each Init, since a pooled Pointer keeps the flag from its last life.
        firstBounce = false;
    }
    /// <summary>
    /// The first contact of each life, against anything, sets off a one-time blast that damages
    /// every Tower on damageLayer within damageRadio by the difficulty-chosen amount; later
    /// contacts get only the base handling.
    /// </summary>
    protected override void OnCollisionStay2D(Collision2D collision)
    {
        base.OnCollisionStay2D(collision);

        if (!firstBounce)
        {
            firstBounce = true;
            //Vfx
            Singleton<VFXManager>.Instance.InitBulletExploseVFX( Singleton<VFXManager>.Instance.VFXData.bulletExplosion, transform.position, damageRadio);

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
                collider2D.GetComponent<Tower>().GainHp( -(int)value, TowerDamageType.EnemyExplose);
            }
        }
    }
}
public class NormalQuadrangle : Enemy
{
    /// <summary>
    /// Spawns each initOnDeath entry iniNumber times, minus spawnDecreaseHard on Hard or
    /// spawnDecreaseNormal on Normal: iniNumber 3 with spawnDecreaseNormal 2 spawns 1 on Normal.
    /// Counts of zero or below spawn nothing, and Expert uses iniNumber as is.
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
                // Each child starts at the parent's position with its strength rate, target list
                // and count, and with useInitSpeed true.
                Singleton<PoolManager>.Instance.GetObject(item.initPrefab).GetComponent<Enemy>().Init(transform.position, strengthMulRate, targetList, currentCount, true);
            }
        }
    }

    public int spawnDecreaseHard;

    public int spawnDecreaseNormal;
}
public class NormalSquare : Enemy
{

}
public class NormalStar : Enemy
{
    /// <summary>
    /// After the base applies the hit, any damage with canInit true spawns spawnCount skillSpawn
    /// enemies as long as the Star is not in Death state; a hit that leaves it dead spawns none,
    /// and state damage spawns too since bystate is not checked.
    /// </summary>
    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        base.GainHp(value, canInit, bystate);
        
        if(canInit && value < 0 && enemyState != EnemyState.Death)
        {            
            for(int i = 0;i < spawnCount; i++)
            {
                Enemy enemy = Singleton<PoolManager>.Instance.GetObject(skillSpawn).GetComponent<Enemy>();
                enemy.Init(transform.position, strengthMulRate, targetList, currentCount, true);
                enemy.FlashAnime();
            }
            // One sound per hit, not per spawned enemy.
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        }
    }
    public GameObject skillSpawn;

    public int spawnCount;
}
public class NormalTrapezoid : Enemy
{
    public float exsitTime;

    private float currentExsitTime;

    /// <summary>
    /// Lifetime countdown: when currentExsitTime first drops to zero or below, the enemy dies with
    /// VFX and no children; it then stays non-positive, so this triggers once per life.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        //存在時間
        if (currentExsitTime > 0)
        {
            currentExsitTime -= Time.deltaTime;
            if (currentExsitTime <= 0)
            {
                OnDeath(canInit: false, useVFX:true);
            }
        }
    }

    public override void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        base.Init(position, startStrenghtMulRate, targetList, currentCount, useInitSpeed, useInitAnime);
        // Each life restarts the countdown; an exsitTime of 0 or less leaves it off, so the enemy
        // never times out.
        currentExsitTime = exsitTime;
    }

    public override void OnMoving()
    {
        // Only slows down: speed falls by acceleration times fixedDeltaTime per call, floored at
        // 0, with direction unchanged. Speed 3, acceleration 5 and step 0.02 give 2.9.
        rigidbody2D.velocity = Mathf.Max(0, rigidbody2D.velocity.magnitude - enemyData.acceleration * Time.fixedDeltaTime) * rigidbody2D.velocity.normalized;
    }
}
public class NormalTriangle : Enemy
{

}
