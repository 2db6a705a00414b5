/*
 * Base behaviour for pooled projectiles. Init places the bullet and sets its velocity, damage,
 * pierce count, bounce count and an optional enemy status. While the state is Flying, Update calls
 * OnFlying, which counts down the lifetime and ends the bullet when it runs out. A trigger contact
 * with the border or hill layers uses up a bounce and reflects the velocity. A contact with the
 * enemy, flying-enemy or enemy-wall layers deals damage and uses up a pierce. When bounces or
 * pierces run out, OnDestory marks the bullet dead, runs the OnDeath hook and pushes the object
 * back to the pool, and OnEnable resets the state for the next reuse.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [Header("脚本获取")]
    public Rigidbody2D rigidbody2D;
    public TrailRenderer trailRenderer;



    [Header("基础数据")]
    public bool randomRotate = false;
    protected Tower tower;
    protected int attackPower = 0;
    protected int penetrationTimes = 0;//击穿次数
    protected int bounceTimes = 0; //子弹弹射次数
    /// <summary>
    /// Lifetime in seconds, copied into exsitTime on every Init; once exsitTime is no longer above
    /// zero during flight, the bullet is destroyed.
    /// </summary>
    public float bulletExsitTime = 10;   //子弹存在时间
    protected float exsitTime = 0f;
    /// <summary>
    /// Stored by Init but not read in this class; the arcing subclasses count it down as their
    /// flight duration.
    /// </summary>
    protected float flyingTime = 0f;
    protected EnemyStateData_SO enemyState;
    protected float stateTime;

   
    [Header("碰撞层")]
    protected LayerMask bounceLayer;
    protected LayerMask targetLayer;
    protected int borderLayer;
    protected int hillLayer;
    protected int enemyLayer;
    protected int towerLayer;
    protected int enemyWallLayer;
    protected int enemyFlyLayer;

    [Header("状态机")]
    protected BulletState bulletState;
    /// <summary>
    /// Keeps the same object from being pushed to the pool twice; OnEnable resets it so a reused
    /// bullet can be returned again.
    /// </summary>
    protected bool isReturnedToPool = false;
    public BulletState BulletState
    {
        get { return bulletState; }
        set { bulletState = value; }
    }

    [Header("动画相关")]
    protected float enableTrailDelay;
    public int AttackPower
    {
        get { return attackPower; }
        set { attackPower = value; }
    }

    protected virtual void Awake()
    {
        // Strips the suffix Unity appends to instantiated copies, so the name matches the
        // prefab's.
        name = name.Replace("(Clone)", string.Empty);
        rigidbody2D = GetComponent<Rigidbody2D>();
        borderLayer = LayerMask.NameToLayer("Border");
        hillLayer = LayerMask.NameToLayer("Hill");
        enemyLayer = LayerMask.NameToLayer("Enemy");
        // GetMask builds bit masks for physics queries, while NameToLayer returns layer indices
        // for comparison with gameObject.layer.
        bounceLayer = LayerMask.GetMask("Border","Hill");
        targetLayer = LayerMask.GetMask("Enemy");
        enemyWallLayer = LayerMask.NameToLayer("EnemyWall");
        enemyFlyLayer = LayerMask.NameToLayer("EnemyFly");
        towerLayer = LayerMask.NameToLayer("Tower");
    }

    protected virtual void OnEnable()
    {
        // Reset on every enable, because a bullet taken from the pool comes back in the Death
        // state.
        bulletState = BulletState.Flying;
        isReturnedToPool = false;
        if (randomRotate)
        {
            RandomRotete();
        }
      
    }

    protected virtual void RandomRotete()
    {
        transform.Rotate(0, 0, Random.Range(0f, 360f));
    }

    protected virtual void OnDisable()
    {
      
    }
    protected virtual void Update()
    {
        switch (bulletState)
        {
            case BulletState.Flying:
                OnFlying();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Call this after taking the bullet from the pool. It restarts the lifetime from
    /// bulletExsitTime and clears the trail so no line is drawn from the previous position. A null
    /// enemyState means hits deal damage only.
    /// </summary>
    public virtual void Init(Tower tower, Vector3 position, Vector2 velocity, int attackPower,int penetrationTimes, int bounceTimes, float flyingTime, EnemyStateData_SO enemyState = null,float stateTime = 0)
    {
        transform.position = position;
        rigidbody2D.velocity = velocity;
        this.tower = tower;
        this.attackPower = attackPower;
        this.penetrationTimes = penetrationTimes;
        this.bounceTimes = bounceTimes;
        exsitTime = bulletExsitTime;
        this.flyingTime = flyingTime;
        trailRenderer.Clear();
        this.enemyState = enemyState;
        this.stateTime = stateTime;
    }

    public virtual void OnFlying()
    {
        // With a 10 s lifetime at 60 fps, about 600 frames pass before OnDestory is called.
        if (exsitTime > 0)
        {
            exsitTime -= Time.deltaTime;
        }
        else
        {
            OnDestory();
        }

    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // A bullet that has already ended ignores any further contacts the physics step still
        // reports.
        if(bulletState == BulletState.Death)
        {
            return;
        }
        if (collision.gameObject.layer == borderLayer || collision.gameObject.layer == hillLayer)
        {
            // Impact effects are spawned only when the particle level delta is -1 or higher.
            if(OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletBounce, transform.position, -rigidbody2D.velocity);
            }
            // With bounceTimes 2, the first two wall hits reflect the bullet and the third ends
            // it.
            if (bounceTimes > 0)
            {
                bounceTimes--;
                OnBounce(collision);
            }
            else
            {
                OnDestory();
            }
        }
        else if (collision.gameObject.layer == enemyLayer || collision.gameObject.layer == enemyFlyLayer)
        {
           Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            // An invincible enemy is passed through without damage and without using up a pierce.
            if (enemy.IsInvincible())
            {
                return;
            }
            DamageEnemy(enemy);
            if (OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletDamage, transform.position, rigidbody2D.velocity);
            }
          
            // penetrationTimes counts extra enemies: with 1, the first hit pierces and the second
            // hit ends the bullet.
            if (penetrationTimes > 0)
            {
                penetrationTimes--;
                OnPenetration();
            }
            else
            {
                OnDestory();
            }
        }
        else if (collision.gameObject.layer == enemyWallLayer)
        {
            Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            if (enemy.IsInvincible())
            {
                return;
            }
            // Enemy walls take the plain attack damage only; the status effect applied by
            // DamageEnemy is not used here.
            enemy.GainHp(-attackPower,true);
            if (OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletDamage, transform.position, rigidbody2D.velocity);
            }
            if (penetrationTimes > 0)
            {
                penetrationTimes--;
                OnPenetration();
            }
            else
            {
                OnDestory();
            }
        }
    }

    /// <summary>
    /// Applies damage as a negative hp gain, then applies the status for stateTime if Init was
    /// given one.
    /// </summary>
    protected virtual void DamageEnemy(Enemy enemy)
    {
        enemy.GainHp(-attackPower,true);
        if(enemyState != null)
        {
            enemy.AddState(enemyState, stateTime);
        }
    }

    protected virtual void OnPenetration()
    {

    }

    /// <summary>
    /// The Death check makes this safe to call more than once, so the lifetime, bounce and hit
    /// paths can all reach it in one frame while OnDeath and the pool push still run only once.
    /// </summary>
    public virtual void OnDestory()
    {
        if(bulletState == BulletState.Death)
        {
            return;
        }
        bulletState = BulletState.Death;
        OnDeath();
        if (!isReturnedToPool)
        {
            PoolManager.Instance.PushObject(gameObject);
        }
        isReturnedToPool = true;
    }

    protected virtual void OnDeath()
    {
       
    }

   

    protected virtual void OnBounce(Collider2D collision)
    {
        // Casts a 1-unit ray toward the nearest point of the hit collider to get its surface
        // normal, then mirrors the velocity about that normal; if the ray hits nothing, the
        // velocity is left unchanged.
        Vector2 dir = collision.ClosestPoint(transform.position) - (Vector2)transform.position;
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 1, bounceLayer);
        if (hit.collider != null)
        {
            rigidbody2D.velocity = Vector2.Reflect(rigidbody2D.velocity, hit.normal);
        }
        
    }

}
