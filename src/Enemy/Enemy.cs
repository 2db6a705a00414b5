/*
 * A pooled enemy. Init resets it after it leaves the pool, Update counts down its timers, advances
 * its path point and ticks its states, and FixedUpdate steers it toward the current point.
 * Touching anything makes it bounce, and touching the tower layer also damages the tower, at most
 * once per attackTime. GainHp clamps health, and reaching zero calls OnDeath once, which removes
 * states, may spawn children and returns the object to the pool. States multiply their speed rates
 * into speedMulRate when added and divide them out when removed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake, which must run before Init uses them.
    /// </summary>
    [Header("组件")] protected Rigidbody2D rigidbody2D;
    protected SpriteRenderer spriteRenderer;

    [Header("数据")] public EnemyData_SO enemyData;
    /// <summary>
    /// Scales max health in Init and is passed on unchanged to enemies spawned at death.
    /// </summary>
    protected float strengthMulRate = 1;

    private int health;

    public int Health
    {
        get { return health; }
        set { health = value; }
    }

    protected int maxHealth;

    public int MaxHealth
    {
        get { return maxHealth; }
        set { maxHealth = value; }
    }

    protected float speedMulRate = 1;

    public float SpeedMulRate
    {
        get { return speedMulRate; }
        set { speedMulRate = value; }
    }

    /// <summary>
    /// Init stores the caller's list itself, so children spawned at death share their parent's list
    /// object. currentCount indexes into it.
    /// </summary>
    [Header("路径")] protected List<TargetPosition> targetList = new List<TargetPosition>();
    protected int currentCount;
    protected Vector3 targetPosition;
    protected bool initSpeed;
    protected float arriveDistance = 0.5f;

    [Header("攻击")] protected int towerLayer;
    protected float attackCooldown;

    [Header("状态")] protected EnemyState enemyState;

    public EnemyState EnemyState
    {
        get { return enemyState; }
        set { enemyState = value; }
    }

    /// <summary>
    /// Counts down in Update; while it is above zero, damage is ignored but heals still apply.
    /// </summary>
    protected float invincibleTime;
    /// <summary>
    /// Stops OnDeath from pushing the object to the pool twice.
    /// </summary>
    protected bool isReturnedToPool;
    protected List<CurrentEnemyState> currentStateList = new List<CurrentEnemyState>();

    [Header("动画相关")] protected Vector3 startScale;
    /// <summary>
    /// The base colour that flashes return to; SetColor keeps it and the sprite in step.
    /// </summary>
    protected Color enemyColor;

    protected virtual void Awake()
    {
        //获取组件
        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        towerLayer = LayerMask.NameToLayer("Tower");
        // Captured once, so every Init can restore the original scale and colour however the last
        // life ended.
        startScale = transform.localScale;
        enemyColor = spriteRenderer.color;
    }

    /// <summary>
    /// 从对象池取出后初始化：位置、强度、路径
    /// </summary>
    public virtual void Init(Vector3 position, float startStrenghtMulRate, List<TargetPosition> targetList, int currentCount, bool useInitSpeed = false, bool useInitAnime = false)
    {
        transform.position = position;
        strengthMulRate = startStrenghtMulRate;
        this.targetList = targetList;
        this.currentCount = currentCount;
        enemyState = EnemyState.Moving;
        isReturnedToPool = false;
        attackCooldown = 0;
        invincibleTime = 0;

        //血量由强度决定
        MaxHealth = (int)(enemyData.baseMaxHealth * strengthMulRate * Singleton<LevelSpawnManager>.Instance.HpExtraMulRate);
        Health = MaxHealth;

        //目标点
        if (currentCount < targetList.Count)
        {
            targetPosition = targetList[currentCount].GetPos();
        }
        else
        {
            // A start index past the end of the path leaves the enemy aiming at its own spawn
            // point.
            targetPosition = position;
        }

        //初速度：向随机方向弹出，之后减速到最大速度
        initSpeed = useInitSpeed;
        if (useInitSpeed)
        {
            float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
            // Random direction, random speed between the data's bounds; OnMoving slows it to
            // maxSpeed before steering starts.
            rigidbody2D.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Random.Range(enemyData.minInitSpeed, enemyData.maxInitSpeed);
        }
        else
        {
            rigidbody2D.velocity = Vector2.zero;
        }

        //朝向
        if (enemyData.randomStartRotate)
        {
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        }
        else
        {
            // When the target equals the position, dir is zero and Atan2(0, 0) gives a rotation of
            // 0.
            Vector2 dir = targetPosition - position;
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        }

        //动画
        transform.DOKill();
        spriteRenderer.DOKill();
        transform.localScale = startScale;
        SetColor(enemyColor);
        if (useInitAnime)
        {
            //出场动画期间无敌
            invincibleTime = Singleton<ConstManager>.Instance.enemyConstConfig.scaleDuration;
            // Grows from zero to startScale over the same duration as the invincibility, so the
            // enemy cannot be hurt while appearing.
            transform.DOScale(Vector3.zero, invincibleTime).From().SetEase(Singleton<ConstManager>.Instance.enemyConstConfig.scaleEase);
        }

        //初始状态
        RemoveAllState();
        // Reset after RemoveAllState so that the starting states' multipliers build from exactly
        // 1.
        speedMulRate = 1;
        foreach (var state in enemyData.startStates)
        {
            // Starting states are added with -1, so they never expire.
            AddState(state, -1);
        }

        //局内状态刷新
        Singleton<LevelBuffManager>.Instance.RefreshEnemyState(this);
    }

    protected virtual void Update()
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

        //攻击冷却
        if (attackCooldown > 0)
        {
            attackCooldown -= Time.deltaTime;
        }

        //自转
        if (enemyData.autoRotate)
        {
            transform.Rotate(0, 0, enemyData.autoRotateSpeed * Time.deltaTime);
        }

        // Path progress runs every frame in Update, while the steering runs in FixedUpdate.
        CheckPathPoint();

        //状态
        UpdateEnemyState();
    }

    protected virtual void FixedUpdate()
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }

        OnMoving();
    }

    /// <summary>
    /// 向目标点加速并转向，速度不超过最大速度
    /// </summary>
    public virtual void OnMoving()
    {
        float maxSpeed = enemyData.maxSpeed * SpeedMulRate;
        Vector2 velocity = rigidbody2D.velocity;
        float speed = velocity.magnitude;

        //初速度逐渐减小
        if (initSpeed && speed > maxSpeed)
        {
            // Only slows down along the current direction. Example: maxSpeed 2, speed 5,
            // acceleration 10, step 0.02 give 4.8.
            rigidbody2D.velocity = Mathf.Max(maxSpeed, speed - enemyData.acceleration * Time.fixedDeltaTime) * velocity.normalized;
            return;
        }
        // Cleared for good once speed is within maxSpeed, and set again only by the next Init.
        initSpeed = false;

        Vector2 dir = targetPosition - transform.position;
        float targetAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        float angle = targetAngle;
        if (speed > 0)
        {
            float currentAngle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
            float rotateStep = enemyData.rotateSpeed * Time.fixedDeltaTime;
            // Turns by at most rotateSpeed * step degrees. Example: heading 0°, target 90°,
            // rotateSpeed 180, step 0.02 give 3.6°.
            angle = currentAngle + Mathf.Clamp(Mathf.DeltaAngle(currentAngle, targetAngle), -rotateStep, rotateStep);
        }

        // At zero speed, angle is the exact target angle, so the enemy starts straight toward it.
        speed = Mathf.Min(speed + enemyData.acceleration * Time.fixedDeltaTime, maxSpeed);
        rigidbody2D.velocity = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * speed;
    }

    /// <summary>
    /// 到达目标点后前往下一个目标点，inArea为真时进入目标范围即算到达
    /// </summary>
    public virtual void CheckPathPoint(bool inArea = false)
    {
        if (currentCount >= targetList.Count)
        {
            return;
        }

        if (Vector2.Distance(transform.position, targetPosition) <= arriveDistance
            || inArea && Vector2.Distance(transform.position, targetList[currentCount].transform.position) <= targetList[currentCount].radio)
        {
            GetNextPos();
        }
    }

    public virtual void GetNextPos()
    {
        // On the last point the index stays put, so the enemy keeps heading to that point.
        if (currentCount + 1 == targetList.Count)
        {
            return;
        }

        currentCount++;
        targetPosition = targetList[currentCount].GetPos();
    }

    public virtual Vector2 GetPredictedPosition(float time)
    {
        // A straight-line guess from the current velocity that ignores steering and bouncing.
        return (Vector2)transform.position + rigidbody2D.velocity * time;
    }

    protected virtual void OnCollisionStay2D(Collision2D collision)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }

        // The bounce happens for every contact each physics step, whatever the layer, before the
        // tower check.
        OnBounce(collision);
        if (collision.gameObject.layer == towerLayer)
        {
            if (attackCooldown > 0)
            {
                return;
            }

            // Tower-layer objects are expected to carry a Tower; damage is sent as a negative
            // value.
            collision.gameObject.GetComponent<Tower>().GainHp(-enemyData.attackPower, TowerDamageType.EnemyBody, this);
            attackCooldown = enemyData.attackTime;
        }
    }

    /// <summary>
    /// 撞到物体后反弹
    /// </summary>
    protected virtual void OnBounce(Collision2D collision)
    {
        initSpeed = false;
        // Velocity is reset along the first contact's normal, and initSpeed is cleared so OnMoving
        // steers again at once.
        rigidbody2D.velocity = collision.GetContact(0).normal * enemyData.bounceSpeed;
        CheckPathPoint();
    }

    /// <summary>
    /// 受伤或回血，子弹伤害致死时生成子敌人
    /// </summary>
    public virtual void GainHp(int value, bool isBulletDamge = true, bool byState = false)
    {
        // Zero counts as damage here, so it plays the damage effects and is blocked by
        // invincibility. Example: health 10 of 50 hit by -15 clamps to 0 and calls OnDeath; a heal
        // of +100 at 40 of 50 gives 50.
        if (value <= 0)
        {
            if (invincibleTime > 0)
            {
                return;
            }

            Singleton<VFXManager>.Instance.InitEnemyDamageVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
            DamageAnime(value);
        }
        else
        {
            HealAnime(value);
        }

        Health = Mathf.Clamp(Health + value, 0, MaxHealth);
        if (Health <= 0)
        {
            OnDeath(isBulletDamge, true);
        }
    }

    public bool IsInvincible()
    {
        return invincibleTime > 0;
    }

    public virtual void DamageAnime(int value)
    {
        transform.DOKill();
        transform.localScale = startScale;
        transform.DOScale(startScale + Singleton<ConstManager>.Instance.enemyConstConfig.scaleDelta, Singleton<ConstManager>.Instance.enemyConstConfig.scaleDuration).From().SetEase(Singleton<ConstManager>.Instance.enemyConstConfig.scaleEase);
        // -value turns the negative damage into a positive number to show.
        Singleton<DamageNumberManager>.Instance.CreateEnemyDamageNumber(transform.position, -value);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDamage);
        FlashAnime();
    }

    public virtual void HealAnime(int value)
    {
        FlashAnime();
    }

    public virtual void SetColor(Color color)
    {
        enemyColor = color;
        spriteRenderer.color = color;
    }

    public virtual void FlashAnime()
    {
        Color endValue = enemyColor + new Color(Singleton<ConstManager>.Instance.enemyConstConfig.brightnessOffset, Singleton<ConstManager>.Instance.enemyConstConfig.brightnessOffset, Singleton<ConstManager>.Instance.enemyConstConfig.brightnessOffset);
        spriteRenderer.color = enemyColor;
        spriteRenderer.DOKill();
        // Two yoyo loops brighten and return. On completion the base colour is set again, so a
        // SetColor made during the flash is what remains.
        spriteRenderer.DOColor(endValue, Singleton<ConstManager>.Instance.enemyConstConfig.flashDuration).SetLoops(2, LoopType.Yoyo).SetEase(Singleton<ConstManager>.Instance.enemyConstConfig.flashEase)
            .OnComplete(() =>
            {
                spriteRenderer.color = enemyColor;
            });
    }

    public virtual void KillSelf(bool useVFX)
    {
        // Passes canInit false, so no children are spawned, but the kill still counts.
        OnDeath(false, useVFX);
    }

    public virtual void OnDeath(bool canInit, bool useVFX)
    {
        if (enemyState == EnemyState.Death)
        {
            return;
        }
        // The state is set first, so a repeated call, or one reached from inside the steps below,
        // returns at once.
        enemyState = EnemyState.Death;

        Singleton<LevelDataManager>.Instance.EnemyKillCount++;

        RemoveAllState();

        //AudioManager
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);

        if (useVFX)
        {
            Singleton<VFXManager>.Instance.InitEnemyDeathVFX(enemyData.enemyBodyType, transform.position, Vector2.right, transform.localScale.x);
        }

        if (canInit)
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
    /// 死亡时生成子敌人
    /// </summary>
    public virtual void InitOnDeath()
    {
        foreach (var item in enemyData.initOnDeath)
        {
            for (int i = 0; i < item.iniNumber; i++)
            {
                // Children start at this position, with the same strength, path list and index,
                // and with a random starting speed but no scale-in animation.
                Singleton<PoolManager>.Instance.GetObject(item.initPrefab).GetComponent<Enemy>().Init(transform.position, strengthMulRate, targetList, currentCount, true);
            }
        }
    }

    public virtual void UpdateEnemyState()
    {
        // The list can shrink during the loop, so its Count is read again on every pass.
        for (int i = 0; i < currentStateList.Count; i++)
        {
            //常驻特效跟随
            if (currentStateList[i].onStateVFXObject != null)
            {
                currentStateList[i].onStateVFXObject.transform.position = transform.position;
            }

            // -1 marks a state with no periodic effect.
            if (currentStateList[i].effectCoolDown != -1)
            {
                currentStateList[i].effectCoolDown -= Time.deltaTime;

                //效果发作
                if (currentStateList[i].effectCoolDown <= 0)
                {
                    SetStateEffect(currentStateList[i].stateData);
                    // The effect may have killed the enemy, and OnDeath empties the list, so the
                    // loop must stop before indexing it again.
                    if (enemyState == EnemyState.Death)
                    {
                        return;
                    }

                    currentStateList[i].effectCoolDown = currentStateList[i].stateData.effectCoolDown;
                }
            }

            if (currentStateList[i].effectTime != -1)
            {
                currentStateList[i].effectTime -= Time.deltaTime;
                if (currentStateList[i].effectTime <= 0)
                {
                    RemoveState(i, false);
                    // Steps back so the entry that moved into slot i is not skipped.
                    i--;
                }
            }
        }
    }

    public virtual void SetStateEffect(EnemyStateData_SO currentState)
    {
        //血量Bonus
        if (currentState.healthRecover != 0)
        {
            // Passes isBulletDamge false, so a state that kills spawns no children. A negative
            // healthRecover goes through the damage path.
            GainHp(currentState.healthRecover, false, true);
        }
    }

    public virtual void AddStateEffect(EnemyStateData_SO data)
    {
        // Rates compound: states of 0.5 and 0.8 give 0.4, and removing the 0.5 one divides back to
        // 0.8.
        speedMulRate *= data.speedMulRate;
    }

    public virtual void RemoveStateEffect(EnemyStateData_SO data)
    {
        speedMulRate /= data.speedMulRate;
    }

    /// <summary>
    /// 增加状态，同名状态不可叠加时刷新持续时间，-1为无限时间
    /// </summary>
    public virtual void AddState(EnemyStateData_SO enemyStateData_SO, float effectTime)
    {
        // Steps run in this order: any existing state that defends against this name blocks it;
        // then a non-stackable duplicate only refreshes its time; otherwise a new entry is added.
        if (enemyStateData_SO == null || enemyState == EnemyState.Death)
        {
            return;
        }

        //检测主动防御性状态
        foreach (var state in currentStateList)
        {
            if (state.stateData.defenseStateTypes.Contains(enemyStateData_SO.enemyStateName))
            {
                return;
            }
        }

        if (enemyStateData_SO.canMulExsit == false)
        {
            //如果已有旧状态则更新持续时间
            for (int i = 0; i < currentStateList.Count; i++)
            {
                if (currentStateList[i].stateData.enemyStateName == enemyStateData_SO.enemyStateName)
                {
                    // Keeps the longer time, and -1 counts as longest. Existing 2 with new 5 gives
                    // 5, existing 5 with new 2 stays 5, and an existing -1 is unchanged.
                    if (currentStateList[i].effectTime != -1 && (effectTime == -1 || currentStateList[i].effectTime < effectTime))
                    {
                        currentStateList[i].effectTime = effectTime;
                    }

                    return;
                }
            }
        }

        CurrentEnemyState currentState = new CurrentEnemyState(enemyStateData_SO, effectTime);

        //入场特效
        if (currentState.stateData.enterStateVFX != null)
        {
            Singleton<VFXManager>.Instance.InitVFX(currentState.stateData.enterStateVFX, transform.position, Vector2.right);
        }

        //常驻特效
        if (currentState.stateData.onStateVFX != null)
        {
            currentState.onStateVFXObject = Singleton<VFXManager>.Instance.InitVFX(currentState.stateData.onStateVFX, transform.position, Vector2.right);
        }

        //效果添加
        currentStateList.Add(currentState);
        AddStateEffect(currentState.stateData);

        //消除效果
        for (int i = currentStateList.Count - 1; i >= 0; i--)
        {
            if (enemyStateData_SO.defenseStateTypes.Contains(currentStateList[i].stateData.enemyStateName))
            {
                RemoveState(i, false);
            }
        }
    }

    public virtual bool HasState(string enemyStateName)
    {
        for (int i = 0; i < currentStateList.Count; i++)
        {
            if (currentStateList[i].stateData.enemyStateName == enemyStateName)
            {
                return true;
            }
        }

        return false;
    }

    public virtual void RemoveState(EnemyStateData_SO enemyStateData_SO)
    {
        // Removes every entry with that name, with i-- compensating for each removal.
        for (int i = 0; i < currentStateList.Count; i++)
        {
            if (currentStateList[i].stateData.enemyStateName == enemyStateData_SO.enemyStateName)
            {
                RemoveState(i, false);
                i--;
            }
        }
    }

    public virtual void RemoveState(int stateIndex, bool removeAll = false)
    {
        CurrentEnemyState currentState = currentStateList[stateIndex];

        //常驻特效
        if (currentState.onStateVFXObject != null)
        {
            // The looping VFX goes back to the pool before the entry is dropped.
            Singleton<PoolManager>.Instance.PushObject(currentState.onStateVFXObject.gameObject);
        }

        //退场特效
        if (currentState.stateData.exitStateVFX != null)
        {
            Singleton<VFXManager>.Instance.InitVFX(currentState.stateData.exitStateVFX, transform.position, Vector2.right);
        }

        RemoveStateEffect(currentState.stateData);
        currentStateList.RemoveAt(stateIndex);
        //去除指定状态后刷新局内状态，删除全部状态时不刷新
        if (!removeAll)
        {
            // Buffs are refreshed after each single removal, so they can add states again.
            Singleton<LevelBuffManager>.Instance.RefreshEnemyState(this);
        }
    }

    public virtual void RemoveAllState()
    {
        // Backwards with removeAll true, so buffs are not refreshed after each entry, which avoids
        // adding states while the list is being emptied.
        for (int i = currentStateList.Count - 1; i >= 0; i--)
        {
            RemoveState(i, true);
        }

        currentStateList.Clear();
    }
}
