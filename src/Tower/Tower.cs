/*
 * Runs one placed tower in a Unity 2D scene. Base stats come from a TowerData_SO, adjusted by
 * additive and multiplicative modifier fields. Update drives a per-frame state machine that cycles
 * through Cooldown, SearchTarget and Attack, and attacks fire pooled bullets in combos and angular
 * spreads. GainHp applies damage and healing and moves the tower into or out of the Death state.
 * Upgrades, degrades and timed states (kept in currentStateList and ticked by UpdateTowerState)
 * change the same modifier fields, and Health and the cooldown are rescaled so they keep their
 * fractions of MaxHealth and AttackTime.
 */
using UnityEngine;
using DG.Tweening;

public class Tower : MonoBehaviour
{
    [Header("组件")] protected Collider2D collider2D;
    protected SpriteRenderer spriteRenderer;

    /// <summary>
    /// Base stat asset; Awake and every derived stat getter read it, so it must be assigned before
    /// the component wakes.
    /// </summary>
    [Header("数据")] public TowerData_SO towerData;
    public UpgradeDatas_SO upgradeList_SO;
    /// <summary>
    /// Passed unchanged, together with stateTime, into every bullet's Init call in Shoot.
    /// </summary>
    public EnemyStateData_SO enemyState;
    public float stateTime;
    public TowerData_SO TowerData
    {
        get { return towerData; }
    }

    public UpgradeDatas_SO UpgradeList_SO
    {
        get { return upgradeList_SO; }
    }

    [Header("升级相关")] protected int level;
    protected TowerRepackType reapckType;
    /// <summary>
    /// TowerUpgrade appends each applied UpgradeData here; TowerDegrade removes the first entry
    /// equal to the data it reverses.
    /// </summary>
    protected System.Collections.Generic.List<UpgradeData> historyUpgradeList = new();

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public TowerRepackType ReapckType
    {
        get { return reapckType; }
        set { reapckType = value; }
    }

    public System.Collections.Generic.List<UpgradeData> HistoryUpgradeList
    {
        get { return historyUpgradeList; }
        set { historyUpgradeList = value; }
    }

    /// <summary>
    /// Additive offset to TowerData.maxHealth, changed by upgrades and by state effects; MaxHealth
    /// is the sum of the two.
    /// </summary>
    [Header("基础")] protected int maxHealthEncrease;

    public virtual int MaxHealthEncrease
    {
        get { return maxHealthEncrease; }
        set { maxHealthEncrease = value; }
    }

    public virtual int MaxHealth
    {
        get { return TowerData.maxHealth + maxHealthEncrease; }
    }

    protected int totalMoneylCost;

    public virtual int TotalMoneyCost
    {
        get { return totalMoneylCost; }
        set { totalMoneylCost = value; }
    }

    protected int totalRocklCost;

    public virtual int TotalRockCost
    {
        get { return totalRocklCost; }
        set { totalRocklCost = value; }
    }

    /// <summary>
    /// Current hit points; GainHp clamps it to 0..MaxHealth, while upgrade and state code rescale
    /// it directly to keep the same fraction of MaxHealth.
    /// </summary>
    private int health;

    public int Health
    {
        get { return health; }
        set { health = value; }
    }

    bool build;

    [Header("攻击")] protected float attackPowerEncrease;
    protected float attackPowerMulRate = 1;

    /// <summary>
    /// The additive bonus is applied before the multiplier: base 10, bonus 2 and rate 1.5 give (10
    /// + 2) * 1.5 = 18, which Shoot truncates to an int for the bullet.
    /// </summary>
    public virtual float AttackPower
    {
        get { return (TowerData.attackPower + attackPowerEncrease) * AttackPowerMulRate; }
    }

    protected float attackTimeDecrease;
    protected float attackTimeMulRate = 1;

    /// <summary>
    /// Seconds between volleys; the decrease is subtracted before the rate is applied, so base 1.0,
    /// decrease 0.2 and rate 0.5 give (1.0 - 0.2) * 0.5 = 0.4.
    /// </summary>
    public virtual float AttackTime
    {
        get { return (TowerData.attackTime - attackTimeDecrease) * AttackTimeMulRate; }
    }

    protected float attackRangeEncrease;

    public virtual float AttackRange
    {
        get { return TowerData.attackRange + attackRangeEncrease; }
    }

    protected int comboCountEncrease;

    /// <summary>
    /// Number of volleys fired by one Attack coroutine.
    /// </summary>
    public virtual int ComboCount
    {
        get { return TowerData.comboCount + comboCountEncrease; }
    }

    protected float comboTimeDecrease;

    public virtual float ComboTime
    {
        // Seconds the Attack coroutine waits after each volley, including the last one.
        get { return TowerData.comboTime - comboTimeDecrease; }
    }

    public virtual float AttackPowerEncrease
    {
        get { return attackPowerEncrease; }
        set { attackPowerEncrease = value; }
    }

    public float AttackPowerMulRate
    {
        get { return attackPowerMulRate; }
        set { attackPowerMulRate = value; }
    }

    public float AttackTimeMulRate
    {
        get { return attackTimeMulRate; }
        set { attackTimeMulRate = value; }
    }

    protected Transform lockTarget;
    /// <summary>
    /// Remaining cooldown in seconds; it can go negative while the tower waits for a target, and
    /// OnAttackState adds AttackTime to whatever is left instead of resetting it.
    /// </summary>
    protected float attackCooldown;
    public float AttackCooldown
    {
        get { return attackCooldown; }
        set { attackCooldown = value; }
    }

    /// <summary>
    /// Layer indices resolved in Awake; the game object switches to deathTowerLayer in OnEnterDeath
    /// and back to towerLayer in OnExitDeath.
    /// </summary>
    protected int towerLayer;
    protected int deathTowerLayer;
    /// <summary>
    /// Hill and Border layers, the only layers that can block CheckHide's raycast.
    /// </summary>
    protected LayerMask hillLayerMask;

    protected System.Collections.Generic.List<TowerSpecialValue>
        specialValuesEncrease = new(); //成倍增加的特殊属性应该直接作用在原属性上，不在此保存

    [Header("子弹")] protected int bulletNumberEncrease;

    public virtual int BulletNumber
    {
        get { return TowerData.bulletNumber + bulletNumberEncrease; }
    }

    protected int bulletIntervalAngleDecrease;

    /// <summary>
    /// Degrees between neighbouring bullets of one volley; Attack centres the spread on the aim
    /// direction.
    /// </summary>
    public virtual int BulletIntervalAngle
    {
        get { return TowerData.bulletIntervalAngle - bulletIntervalAngleDecrease; }
    }

    protected float bulletSpeedEncrease;

    public virtual float BulletSpeed
    {
        get { return TowerData.bulletSpeed + bulletSpeedEncrease; }
    }

    protected int penetrationTimesEncrease;

    public virtual int PenetrationTimes
    {
        get { return TowerData.penetrationTimes + penetrationTimesEncrease; }
    }

    protected int bounceTimesEncrease;

    public virtual int BounceTimes
    {
        get { return TowerData.bounceTimes + bounceTimesEncrease; }
    }

    [Header("状态")] protected TowerActiveState towerActiveState;

    public TowerActiveState TowerActiveState
    {
        get { return towerActiveState; }
        set { towerActiveState = value; }
    }

    protected float invincibleTime;
    /// <summary>
    /// Countdown before the next SearchTarget call; it is not reset when the tower leaves
    /// SearchTarget, so the initial 0.2 seconds are waited only once per tower.
    /// </summary>
    protected float searchTargetDelay = 0.2f;

    public float InvincibleTime
    {
        get { return invincibleTime; }
        set { invincibleTime = value; }
    }

    /// <summary>
    /// Flight time computed for the previous bullet; Shoot reuses it when there is no live target
    /// to compute a new one.
    /// </summary>
    protected float lastBulletFlyingTime;

    [Header("动画相关")] GameObject iconOutline;

    public GameObject IconOutline
    {
        get { return iconOutline; }
        set { iconOutline = value; }
    }

    GameObject iconImage;

    public GameObject IconImage
    {
        get { return iconImage; }
        set { iconImage = value; }
    }

    /// <summary>
    /// Both values are captured from IconOutline in Awake; startScale is also the resting scale
    /// that the tower root is reset to in every scale tween, and startSortingLayerId is restored in
    /// OnExitDeath.
    /// </summary>
    protected int startSortingLayerId;
    protected Vector3 startScale;

    /// <summary>
    /// Needs towerData assigned and child objects named "IconOutline" and "Icon", because a null
    /// result from Find makes the gameObject access throw. It sets health to the base maximum,
    /// level to 1 and the state to Cooldown, applies the start states and then lets
    /// LevelBuffManager refresh the level-wide states.
    /// </summary>
    protected virtual void Awake()
    {
        //获取组件
        collider2D = GetComponent<Collider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        IconOutline = transform.Find("IconOutline").gameObject;
        IconImage = transform.Find("Icon").gameObject;
        // The Icon child keeps its existing sprite when the data has none.
        if (TowerData.iconSprite != null)
        {
            iconImage.GetComponent<SpriteRenderer>().sprite = TowerData.iconSprite;
        }

        towerLayer = LayerMask.NameToLayer("Tower");
        deathTowerLayer = LayerMask.NameToLayer("DeathTower");
        hillLayerMask = LayerMask.GetMask("Hill", "Border");
        Health = TowerData.maxHealth;
        Level = 1;
        TowerActiveState = TowerActiveState.Cooldown;
        // The first shot waits a full AttackTime after the tower wakes; later state effects
        // rescale this proportionally.
        attackCooldown = AttackTime;
        TotalMoneyCost = 0;

        //特殊数据初始化
        foreach (var value in TowerData.specialValues)
        {
            // One zero-valued bonus entry per special type listed in the data;
            // AddSpecialElementValue and GetSpecialElementValue only recognise types seeded here.
            TowerSpecialValue specialValue = new();
            specialValue.type = value.type;
            specialValue.value = 0;
            specialValuesEncrease.Add(specialValue);
        }

        // TowerLevelColor is indexed by level, so it needs an entry at every level the tower can
        // reach, starting at index 1.
        SetColor(Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level]);
        startScale = IconOutline.transform.localScale;
        startSortingLayerId = IconOutline.GetComponent<SpriteRenderer>().sortingLayerID;

        //子弹状态
        if (TowerData.startState != null)
        {
            foreach (var state in TowerData.startState)
            {
                // An effect time of -1 makes the state permanent: UpdateTowerState never counts it
                // down or expires it.
                AddState(state, -1);
            }
        }

        //局内状态刷新
        Singleton<LevelBuffManager>.Instance.RefreshTowerState(this);
    }

    /// <summary>
    /// Casting the key to the I2 LocalizedString type and back to string yields the text for the
    /// current language.
    /// </summary>
    public virtual string GetNameText()
    {
        return (I2.Loc.LocalizedString)TowerData.towerNameKey;
    }

    public virtual string GetDescText()
    {
        return (I2.Loc.LocalizedString)TowerData.towerDetailDescribeKey;
    }

    /// <summary>
    /// Called when the tower is placed; nameText decides whether the floating name label is shown
    /// at the current level.
    /// </summary>
    public virtual void OnBuild(bool nameText)
    {
        if (nameText)
        {
            Singleton<DamageNumberManager>.Instance.CreateNeonNumber(transform.position, transform, GetNameText(),
                level);
        }

        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.UIClickTower);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerBuild, transform.position, Vector2.right);
        build = true;
        // Overwrites rather than adds: a build cost of 100 with moneyCostRate 0.8 records 80, and
        // the int cast truncates any fraction.
        TotalMoneyCost = (int)(TowerData.buildCost * Singleton<LevelBuffManager>.Instance.moneyCostRate);
        ScaleAnime();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Reverts every state's stat effect and returns its looping VFX to the pool before the object
    /// goes away.
    /// </summary>
    protected virtual void OnDestroy()
    {
        RemoveAllState();
    }

    /// <summary>
    /// The three state checks run one after another in the same frame, so a tower can go from
    /// Cooldown to SearchTarget to Attack and start firing in a single Update. A dead tower matches
    /// none of them and does not attack.
    /// </summary>
    protected virtual void Update()
    {
        // Invincibility and timed states only tick while the tower is alive, so their timers
        // freeze during Death.
        if(TowerActiveState != TowerActiveState.Death)
        {
            //无敌时间刷新
            if(invincibleTime > 0)
            {
                invincibleTime -= Time.deltaTime;
            }

            //状态
            UpdateTowerState();
        }

        //不具备攻击能力的防御塔直接结束？
        if(TowerData.canAttack == false) return;

        //冷却状态
        if(TowerActiveState == TowerActiveState.Cooldown)
        {
            OnCoolDownState();
        }

        //搜索目标状态
        if(TowerActiveState == TowerActiveState.SearchTarget)
        {
            OnSearchTargetState();
        }

        //攻击状态
        if(towerActiveState == TowerActiveState.Attack)
        {
            OnAttackState();
        }
    }

    /// <summary>
    /// Throttles target searches. At 60 fps the 0.2 countdown drops to about -0.017 after 13
    /// frames, which triggers a search; adding 0.05 gives 0.033, which is passed two frames later.
    /// After the first wait, a search runs roughly every 0.05 seconds.
    /// </summary>
    public virtual void OnSearchTargetState()
    {
        //寻找目标
        if(searchTargetDelay > 0)
        {
            searchTargetDelay -= Time.deltaTime;
        }

        if(searchTargetDelay < 0)
        {
            searchTargetDelay += 0.05f;
            SearchTarget();
        }
    }

    /// <summary>
    /// Reached only from Update while the tower is in the Attack state.
    /// </summary>
    public virtual void OnAttackState()
    {
        //攻击后如果目标不存在则搜索目标
        if(TowerData.needTarget && TargetExsit(lockTarget) == false)
        {
            TowerActiveState = TowerActiveState.SearchTarget;
            return;
        }

        //射击
        StartCoroutine(Attack());
        // Adds instead of sets so that negative leftover is kept: with AttackTime 1 and a cooldown
        // of -0.3 at the moment of firing, the next wait is 0.7 seconds.
        attackCooldown += AttackTime;
        TowerActiveState = TowerActiveState.Cooldown;
    }

    /// <summary>
    /// Counts the cooldown down and, once it is zero or below, chooses Attack when the locked
    /// target is still usable and SearchTarget otherwise.
    /// </summary>
    public virtual void OnCoolDownState()
    {
        //冷却回合
        attackCooldown -= Time.deltaTime;

        //限制负数冷却时间，防止打空炮下无法开炮
        if(attackCooldown < -AttackTime * 3)
        {
            // With AttackTime 1, a cooldown that sinks below -3 while no target is found is pulled
            // back to -1, so the carried-over credit stays within three attack times.
            attackCooldown = -AttackTime;
        }

        // A value of zero or below means the cooldown has elapsed.
        if(attackCooldown > 0) return;

        //不需要目标的炮塔冷却后直接进入攻击状态
        if(TowerData.needTarget == false)
        {
            TowerActiveState = TowerActiveState.Attack;
            return;
        }

        //需要目标且目标不存在、射程外、打完就不攻击等情况进入搜索状态
        if(TargetExsit(lockTarget) == false || Vector2.Distance(lockTarget.position, transform.position) >
           AttackRange + 0.568f || TowerData.resetTargetAfterAttack ||
           CheckHide(transform.position,
               lockTarget.GetComponent<Enemy>()
                   .GetPredictedPosition(Vector2.Distance(transform.position, lockTarget.position) / BulletSpeed)))
        {
            // The conditions are evaluated left to right, so lockTarget is dereferenced only after
            // TargetExsit confirms it. The hill check aims at where the enemy is predicted to be
            // when a bullet arrives, using distance divided by BulletSpeed as the lookahead.
            TowerActiveState = TowerActiveState.SearchTarget;
        }
        else
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }

    /// <summary>
    /// Picks the nearest enemy on TowerData.attackLayer within AttackRange whose predicted position
    /// is not hidden by the hill mask, and switches to Attack if one is found. Otherwise the tower
    /// stays in SearchTarget with lockTarget null.
    /// </summary>
    public virtual void SearchTarget()
    {
        //搜索目标
        lockTarget = null;
        Collider2D[] enemys = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        // Starting above AttackRange lets any collider returned by the circle query qualify.
        float minDis = AttackRange + 0.568f;
        foreach(var enemy in enemys)
        {
            if(CheckHide(transform.position,
                   enemy.GetComponent<Enemy>()
                       .GetPredictedPosition(
                           Vector2.Distance(transform.position, enemy.transform.position) / BulletSpeed)) == false)
            {
                float dis = Vector2.Distance(transform.position, enemy.transform.position);
                // Because the test is <=, an enemy at the same distance as the current best
                // replaces it, so among ties the last collider returned wins.
                if(dis <= minDis)
                {
                    minDis = dis;
                    lockTarget = enemy.transform;
                }
            }
        }

        //搜索到目标切换到攻击态
        if(TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }

    /// <summary>
    /// Returns true when a straight line from startPos to endPos crosses a Hill or Border collider.
    /// Towers whose data has knockByHill off ignore terrain and never report a hidden target.
    /// </summary>
    public virtual bool CheckHide(Vector2 startPos, Vector2 endPos)
    {
        if(TowerData.knockByHill == false) return false;
        RaycastHit2D hit =
            Physics2D.Raycast(startPos, endPos - startPos, Vector2.Distance(startPos, endPos), hillLayerMask);
        // Editor-only aid: the line stays visible for half a second, red when blocked and green
        // when clear.
        Debug.DrawLine(startPos, endPos, hit ? Color.red : Color.green, 0.5f);
        if(hit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fires ComboCount volleys with ComboTime seconds between them. The aim direction is computed
    /// once when the coroutine starts, so later volleys of the combo reuse it even if the target
    /// moves or disappears.
    /// </summary>
    public virtual System.Collections.IEnumerator Attack()
    {
        //计算射击方向
        Vector2 direction = Vector2.zero;
        // Without needTarget the direction stays the zero vector, and rotating it keeps it zero,
        // so Shoot receives a zero direction.
        if(TowerData.needTarget)
        {
            // OnAttackState confirms that the target exists just before starting this coroutine.
            Enemy enemy = lockTarget.GetComponent<Enemy>();
            direction = (enemy.GetPredictedPosition(Vector2.Distance(this.transform.position, lockTarget.position) / BulletSpeed) - (Vector2)this.transform.position)
                .normalized;
        }

        // The post-decrement comparison runs the loop exactly ComboCount times for a positive
        // count and not at all for zero.
        int comboCount = ComboCount;
        //连击循环
        while(comboCount-- != 0)
        {
            for(int i = 0; i < BulletNumber; i++)
            {
                // Odd counts put one bullet on the aim line: 3 bullets at 15 degrees give offsets
                // -15, 0 and 15. Even counts shift by half a step so no bullet is on the line: 4
                // bullets at 10 degrees give -15, -5, 5 and 15.
                int number = BulletNumber / 2;
                if(BulletNumber % 2 == 1)
                {
                    Shoot(TowerData.bulletPrefab,
                        Quaternion.AngleAxis(BulletIntervalAngle * (i - number), Vector3.forward) * direction);
                }
                else
                {
                    Shoot(TowerData.bulletPrefab,
                        Quaternion.AngleAxis(BulletIntervalAngle * (i - number) + BulletIntervalAngle / 2f,
                            Vector3.forward) * direction);
                }
            }

            AttackAnime();

            // Yields after every volley, so the coroutine ends ComboTime after the last one.
            yield return new WaitForSeconds(ComboTime);
        }
    }

    /// <summary>
    /// Takes a bullet from the pool and initialises it with the current stats; the direction is
    /// normalised and scaled by BulletSpeed to form the velocity.
    /// </summary>
    public virtual void Shoot(GameObject bulletObject, Vector2 dir)
    {
        GameObject bullet = Singleton<PoolManager>.Instance.GetObject(bulletObject);
        //预判延时，解决齐射冲突，使得上一发炮弹的状态概率对下一发炮弹可见
        float delayTime = lastBulletFlyingTime;
        if (TowerData.needTarget && TargetExsit(lockTarget))
        {
            // Flight time to the predicted hit point: a distance of 6 at speed 12 gives a 0.5
            // second lookahead, and the distance from the tower to that predicted point divided by
            // 12 becomes the delay.
            delayTime = Vector2.Distance(transform.position,
                lockTarget.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(this.transform.position, lockTarget.position) / BulletSpeed)
            ) / BulletSpeed;
        }
        
        bullet.GetComponent<Bullet>().Init
        (
            this, transform.position, dir.normalized * BulletSpeed, (int)AttackPower, PenetrationTimes, BounceTimes,
            delayTime, enemyState, stateTime
        );

        // Stored so that a later shot without a live target reuses this delay.
        lastBulletFlyingTime = delayTime;
    }

    /// <summary>
    /// Plays a squash from startScale plus scaleDelta back down to startScale on the tower root;
    /// with refreshAttackTime the outline is also enlarged and shrunk back over one AttackTime.
    /// </summary>
    public virtual void ScaleAnime(bool refreshAttackTime = false)
    {
        if(refreshAttackTime)
        {
            IconOutline.transform.localScale = startScale + Singleton<ConstManager>.Instance.towerConstConfig.scaleDelta;
            IconOutline.transform.DOScale(startScale, AttackTime).SetEase(Singleton<ConstManager>.Instance.towerConstConfig.scaleEase);
        }
        transform.localScale = startScale;
        // From() makes the tween start at the enlarged scale and end at startScale;
        // SetUpdate(true) lets it run independently of Time.timeScale.
        transform.DOScale(startScale + Singleton<ConstManager>.Instance.towerConstConfig.scaleDelta, Singleton<ConstManager>.Instance.towerConstConfig.scaleDuration)
            .From()
            .SetEase(Singleton<ConstManager>.Instance.towerConstConfig.scaleEase)
            .SetUpdate(true);
    }

    /// <summary>
    /// Feedback played for each volley. It resets the root to startScale first so overlapping
    /// tweens restart from the same point, then replays the squash and shrinks the outline over one
    /// AttackTime.
    /// </summary>
    public virtual void AttackAnime()
    {
        transform.localScale = startScale;
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerAttack, transform.position, Vector2.right);
        IconOutline.transform.localScale = startScale + Singleton<ConstManager>.Instance.towerConstConfig.scaleDelta;

        transform.DOScale(startScale + Singleton<ConstManager>.Instance.towerConstConfig.scaleDelta, Singleton<ConstManager>.Instance.towerConstConfig.scaleDuration)
            .From()
            .SetEase(Singleton<ConstManager>.Instance.towerConstConfig.scaleEase);
        IconOutline.transform.DOScale(startScale, AttackTime).SetEase(Singleton<ConstManager>.Instance.towerConstConfig.scaleEase);
    }

    public virtual void OnClick()
    {
    }

    /// <summary>
    /// Entry point for combat health changes: values of zero or below are damage and positive
    /// values are healing. After applying the change it moves the tower into or out of Death and
    /// raises the gain-HP event. A dead tower accepts only ReviveHeal.
    /// </summary>
    public virtual void GainHp(int value, TowerDamageType damageType = TowerDamageType.Heal, Enemy enemy = null)
    {
        //广义增益计算，包含治疗、攻击、增益减益效果给血，注意死人不能搞宣疗，所以qte死人层不应该绑定宣疗。
        if(damageType != TowerDamageType.ReviveHeal && towerActiveState == TowerActiveState.Death) return;

        //攻击
        if(value <= 0)
        {
            // Invincibility turns damage into a zero-value hit, except for SelfDamage; the zero
            // hit still plays the damage feedback.
            if(InvincibleTime > 0 && damageType != TowerDamageType.SelfDamage) value = 0;
            DamageAnime(value, damageType);
            // Adding a non-positive value and clamping keeps health at 0 or above: 30 health hit
            // by -50 ends at 0.
            Health = Mathf.Clamp(Health + value, 0, MaxHealth);
        }
        //治疗，被治疗开关关闭时不进入此区域（复活除外）
        else if((TowerData.canBeHeal || damageType == TowerDamageType.ReviveHeal) && value > 0 && MaxHealth != Health)
        {
            // Shows only the amount actually restored: at 90 of 100, a heal of 25 displays 10 and
            // health ends at 100. Healing a full tower skips this block entirely.
            if(MaxHealth - Health >= value)
            {
                HealAnime(value);
            }
            else
            {
                HealAnime(MaxHealth - Health);
            }

            Health = Mathf.Clamp(Health + value, 0, MaxHealth);
        }

        // Revival path: a dead tower that has regained health returns to Cooldown, and OnExitDeath
        // resets its cooldown and visuals.
        if(Health > 0 && TowerActiveState == TowerActiveState.Death)
        {
            TowerActiveState = TowerActiveState.Cooldown;
            OnExitDeath();
        }

        // The state check ensures OnEnterDeath runs once per death rather than on every further
        // hit while dead.
        if(Health <= 0 && towerActiveState != TowerActiveState.Death)
        {
            TowerActiveState = TowerActiveState.Death;
            OnEnterDeath();
        }

        // Raised after every call that passes the dead-tower check, including zero-damage hits and
        // heals on a full tower.
        LevelEventHander.CallTowerGainHpEvent(this);
    }

    /// <summary>
    /// Receives the non-positive health change, so negating it gives the number to display. The
    /// flash starts from the level colour and yo-yos once to a brighter tint.
    /// </summary>
    public virtual void DamageAnime(int damage, TowerDamageType damageType)
    {
        Singleton<DamageNumberManager>.Instance.CreateTowerDamageNumber(transform.position, -damage);
        if(damageType != TowerDamageType.SelfDamage)
            DamageAudio();
        // The damage VFX plays only when ParticalLevelDelta is zero or more.
        if(Singleton<OpinionManager>.Instance.ParticalLevelDelta >= 0)
        {
            Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerDamage, transform.position, Vector2.right);
        }

        // Adds brightnessOffset to each RGB channel of the level colour to form the flash target.
        Color c = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level] + new Color(
            Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset,
            Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset,
            Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset);
        spriteRenderer.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level];
        // Kills any running tween on the renderer so that repeated hits restart the flash instead
        // of stacking colour tweens.
        DOTween.Kill(spriteRenderer);
        spriteRenderer
            .DOColor(c, Singleton<ConstManager>.Instance.towerConstConfig.flashDuration)
            .SetLoops(2, LoopType.Yoyo).SetEase(Singleton<ConstManager>.Instance.towerConstConfig.flashEase).OnComplete(() =>
            {
                spriteRenderer.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level];
            });
    }

    public virtual void DamageAudio()
    {
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerDamage);
    }

    /// <summary>
    /// Same flash as DamageAnime but without sound or VFX; the argument is the amount of health
    /// displayed as healed.
    /// </summary>
    public virtual void HealAnime(int damage)
    {
        Singleton<DamageNumberManager>.Instance.CreateTowerHealNumber(transform.position, damage);

        Color c = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level] + new Color(Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset,
            Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset, Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset);
        spriteRenderer.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level];
        DOTween.Kill(spriteRenderer);
        spriteRenderer
            .DOColor(c, Singleton<ConstManager>.Instance.towerConstConfig.flashDuration)
            .SetLoops(2, LoopType.Yoyo)
            .SetEase(Singleton<ConstManager>.Instance.towerConstConfig.flashEase)
            .OnComplete(() =>
            {
                spriteRenderer.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level];
            });
    }

    /// <summary>
    /// Announces the death, fades all three renderers to deathAlpha and moves the outline and icon
    /// onto the main renderer's sorting layer. Towers whose data has canBeRevive set to false are
    /// destroyed and removed from MapTowerManager by position.
    /// </summary>
    public virtual void OnEnterDeath()
    {
        LevelEventHander.CallTowerDeathEvent(this);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerDeath);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerDeath, transform.position, Vector2.right);

        SpriteRenderer mainSpriteRenderer = GetComponent<SpriteRenderer>();
        SpriteRenderer outlineSpriteRenderer = IconOutline.GetComponent<SpriteRenderer>();
        SpriteRenderer iconSpriteRenderer = IconImage.GetComponent<SpriteRenderer>();

        mainSpriteRenderer.DOFade(Singleton<ConstManager>.Instance.towerConstConfig.deathAlpha, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);
        outlineSpriteRenderer.DOFade(Singleton<ConstManager>.Instance.towerConstConfig.deathAlpha, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);
        iconSpriteRenderer.DOFade(Singleton<ConstManager>.Instance.towerConstConfig.deathAlpha, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);

        outlineSpriteRenderer.sortingLayerID = mainSpriteRenderer.sortingLayerID;
        iconSpriteRenderer.sortingLayerID = mainSpriteRenderer.sortingLayerID;

        //临时改layer
        gameObject.layer = deathTowerLayer;

        //废墟型防御塔死了就删除，并计入地图名单
        if(TowerData.canBeRevive == false)
        {
            // Stops tweens on the root and the renderer before destruction.
            transform.DOKill();
            spriteRenderer.DOKill();
            Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, transform.position, Vector2.right);
            Destroy(gameObject);
            // transform can still be read here because Destroy takes effect at the end of the
            // frame.
            Singleton<MapTowerManager>.Instance.DelTower(transform.position);
        }
    }

    /// <summary>
    /// Undoes OnEnterDeath: restores full alpha, the original sorting layer and the Tower layer,
    /// and replays the scale pop. The cooldown restarts from a full AttackTime.
    /// </summary>
    public virtual void OnExitDeath()
    {
        //攻击冷却重置
        attackCooldown = AttackTime;
        SpriteRenderer mainSpriteRenderer = GetComponent<SpriteRenderer>();
        SpriteRenderer outlineSpriteRenderer = IconOutline.GetComponent<SpriteRenderer>();
        SpriteRenderer iconSpriteRenderer = IconImage.GetComponent<SpriteRenderer>();

        mainSpriteRenderer.DOFade(1, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);
        outlineSpriteRenderer.DOFade(1, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);
        iconSpriteRenderer.DOFade(1, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);

        transform.localScale = startScale;
        IconOutline.transform.localScale = startScale + Singleton<ConstManager>.Instance.towerConstConfig.scaleDelta;
        transform.DOScale(startScale + Singleton<ConstManager>.Instance.towerConstConfig.scaleDelta, Singleton<ConstManager>.Instance.towerConstConfig.scaleDuration)
            .From()
            .SetEase(Singleton<ConstManager>.Instance.towerConstConfig.scaleEase);
        IconOutline.transform.DOScale(startScale, AttackTime)
            .SetEase(Singleton<ConstManager>.Instance.towerConstConfig.scaleEase);
        // startSortingLayerId was captured from the outline in Awake, so both children return to
        // that layer.
        outlineSpriteRenderer.sortingLayerID = startSortingLayerId;
        iconSpriteRenderer.sortingLayerID = startSortingLayerId;
        //播音效
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerRevive);
        //恢复layer
        gameObject.layer = towerLayer;
    }

    /// <summary>
    /// Editor gizmo showing the current AttackRange with bonuses included.
    /// </summary>
    protected virtual void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, AttackRange);
    }

    /// <summary>
    /// A deactivated object counts as missing, as well as a destroyed one.
    /// </summary>
    protected virtual bool TargetExsit(Transform target)
    {
        return target != null && target.gameObject.activeSelf;
    }

    //获取防御塔生命大于0的布尔函数
    public virtual bool IsDeath()
    {
        // Checks Health rather than TowerActiveState.
        return Health <= 0;
    }

    /// <summary>
    /// Applies one upgrade on top of the current stats: raises Level, adds costs, records the data
    /// and adds each bonus to its modifier field. Health and cooldown keep their fractions of
    /// MaxHealth and AttackTime. useAnime only controls the feedback; OnUpgrade runs last with the
    /// new level.
    /// </summary>
    public virtual void TowerUpgrade(UpgradeData data, bool useAnime = true)
    {
        Level++;
        //value“成长”部分
        TotalMoneyCost += Singleton<ConstManager>.Instance.GetUpgradeCost(TowerData.buildCost, data.upgradeCostRate);
        // The rock cost is scaled by the level's rockCostRate and truncated: 10 at 1.5 adds 15.
        TotalRockCost += (int)(data.upgradeCostRock * Singleton<LevelBuffManager>.Instance.rockCostRate);
        historyUpgradeList.Add(data);
        // Keeps the health fraction: 50 of 100 with +20 max health becomes 60 of 120. The int cast
        // rounds down.
        float hpRate = (float)Health / MaxHealth;
        maxHealthEncrease += data.maxHealthEncrease;
        Health = (int)(MaxHealth * hpRate);
        attackPowerEncrease += data.attackPowerEncrease;
        // Keeps cooldown progress: 0.5 seconds left of a 1.0 AttackTime, with a 0.2 decrease,
        // becomes 0.4 of 0.8.
        float timeRate = attackCooldown / AttackTime;
        attackTimeDecrease += data.attackTimeDecrease;
        attackCooldown = AttackTime * timeRate;
        attackRangeEncrease += data.attackRangeEncrease;
        comboCountEncrease += data.comboCountEncrease;
        comboTimeDecrease += data.comboTimeDecrease;
        bulletNumberEncrease += data.bulletNumberEncrease;
        bulletIntervalAngleDecrease += data.bulletIntervalAngleDecrease;
        bulletSpeedEncrease += data.bulletSpeedEncrease;
        penetrationTimesEncrease += data.penetrationTimesEncrease;
        bounceTimesEncrease += data.bounceTimesEncrease;

        //特殊数据成长
        foreach(var value in data.towerSpecialValueEncrease)
        {
            AddSpecialElementValue(value.type, value.value);
        }

        //repack
        ReapckType = data.repackType;
        //冷却时间防止超级冷却
        if(TowerActiveState == TowerActiveState.Cooldown && attackCooldown > AttackTime)
        {
            // Ensures that, after an upgrade, the next shot waits at most one AttackTime.
            attackCooldown = AttackTime;
        }

        //变色
        SetColor(Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level]);

        //动画
        if(useAnime)
        {
            // Feedback is skipped when the caller passes useAnime as false.
            UpgradeAnime(data);
        }

        // Subclass hook; it receives the already raised level and the new repack type.
        OnUpgrade(Level, ReapckType);
    }

    /// <summary>
    /// Scale pop, floating upgrade name at the new level, sound and VFX.
    /// </summary>
    public void UpgradeAnime(UpgradeData data)
    {
        //各种动画
        ScaleAnime();
        Singleton<DamageNumberManager>.Instance.CreateNeonNumber(transform.position, transform, data.GetNameText(), level);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerUpgrade);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerUpgrade, transform.position, Vector2.right);
    }

    /// <summary>
    /// Reverses one upgrade by subtracting every bonus and cost of the given data and removing it
    /// from the history. For the totals and the history to match, it must receive the same
    /// UpgradeData that was applied or one equal to it.
    /// </summary>
    public virtual void TowerDegrade(UpgradeData data)
    {
        // Called before Level is lowered, so the hook sees the level being left.
        OnDegrade(Level, ReapckType);
        Level--;
        //value“成长”部分
        TotalMoneyCost -= Singleton<ConstManager>.Instance.GetUpgradeCost(TowerData.buildCost, data.upgradeCostRate);
        TotalRockCost -= (int)(data.upgradeCostRock * Singleton<LevelBuffManager>.Instance.rockCostRate);
        historyUpgradeList.Remove(data);
        float hpRate = (float)Health / MaxHealth;
        maxHealthEncrease -= data.maxHealthEncrease;
        Health = (int)(MaxHealth * hpRate);
        attackPowerEncrease -= data.attackPowerEncrease;
        float timeRate = attackCooldown / AttackTime;
        attackTimeDecrease -= data.attackTimeDecrease;
        attackCooldown = AttackTime * timeRate;
        attackRangeEncrease -= data.attackRangeEncrease;
        comboCountEncrease -= data.comboCountEncrease;
        comboTimeDecrease -= data.comboTimeDecrease;
        bulletNumberEncrease -= data.bulletNumberEncrease;
        bulletIntervalAngleDecrease -= data.bulletIntervalAngleDecrease;
        bulletSpeedEncrease -= data.bulletSpeedEncrease;
        penetrationTimesEncrease -= data.penetrationTimesEncrease;
        bounceTimesEncrease -= data.bounceTimesEncrease;

        //特殊数据成长
        foreach(var value in data.towerSpecialValueEncrease)
        {
            // Negating the value undoes the special bonus that TowerUpgrade added.
            AddSpecialElementValue(value.type, -value.value);
        }

        //repack
        if(data.repackType != TowerRepackType.None && level == 3)
        {
            // The repack type is cleared only when the removed data carried one and the tower is
            // back at level 3.
            ReapckType = TowerRepackType.None;
        }

        // Recoloured after the level drops; a dead tower keeps its death alpha through SetColor.
        SetColor(Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[level]);
        //动画
        ScaleAnime();
        //冷却时间防止超级冷却
        if(TowerActiveState == TowerActiveState.Cooldown && attackCooldown > AttackTime)
        {
            attackCooldown = AttackTime;
        }

        // Degrades play sound and VFX unconditionally, with no equivalent of TowerUpgrade's
        // useAnime switch; the upgrade VFX is reused.
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerDegrade);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerUpgrade, transform.position, Vector2.right);
    }

    //变色
    public void SetColor(Color color)
    {
        // A dead tower keeps its faded alpha, so recolouring during Death does not make it opaque
        // again.
        if(TowerActiveState.Death == towerActiveState)
        {
            color.a = Singleton<ConstManager>.Instance.towerConstConfig.deathAlpha;
        }

        spriteRenderer.color = color;
    }

    /// <summary>
    /// Empty hooks for subclasses; TowerUpgrade calls OnUpgrade after the level change and
    /// TowerDegrade calls OnDegrade before it.
    /// </summary>
    public virtual void OnUpgrade(int level, TowerRepackType repack)
    {
    }

    public virtual void OnDegrade(int level, TowerRepackType repack)
    {
    }

    /// <summary>
    /// Heals by a full MaxHealth with ReviveHeal, which GainHp accepts even while dead, so a dead
    /// tower returns to full health and to Cooldown.
    /// </summary>
    public virtual void ReviveTower()
    {
        // The revive VFX threshold is -1, one lower than the damage VFX threshold in DamageAnime.
        if (Singleton<OpinionManager>.Instance.ParticalLevelDelta >= -1)
        {
            Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerRevive, transform.position, Vector2.right);
        }

        GainHp(MaxHealth, TowerDamageType.ReviveHeal);
    }

    public bool IsInvincible()
    {
        return InvincibleTime > 0;
    }

    /// <summary>
    /// Active timed or permanent states; each entry carries its own remaining effectTime and
    /// effectCoolDown.
    /// </summary>
    protected System.Collections.Generic.List<CurrentTowerState> currentStateList = new();

    /// <summary>
    /// Called each frame while the tower is alive. A state with a periodic effect counts down and
    /// fires SetStateEffect when its period runs out; a finite state counts down its lifetime and
    /// is removed when it expires.
    /// </summary>
    public virtual void UpdateTowerState()
    {
        for(int i = 0; i < currentStateList.Count; i++)
        {
            // -1 means the state has no periodic effect.
            if(currentStateList[i].effectCoolDown != -1)
            {
                currentStateList[i].effectCoolDown -= Time.deltaTime;

                //效果发作————短暂状态效果必须紧跟短暂状态计时，保证不会出现Bug（例如：冷却效果，死亡后还会触发但无效果生效的问题）
                if(currentStateList[i].effectCoolDown <= 0)
                {
                    SetStateEffect(currentStateList[i].stateData);
                    // If the effect killed the tower, the remaining states are not ticked this
                    // frame and this state's period is not restarted; later frames skip the loop
                    // entirely because Update stops calling this during Death.
                    if(towerActiveState == TowerActiveState.Death)
                    {
                        return;
                    }

                    // Restarts the period from the state data after each firing.
                    currentStateList[i].effectCoolDown = currentStateList[i].stateData.effectCoolDown;
                }
            }

            // -1 marks a permanent state, such as those added from startState in Awake.
            if(currentStateList[i].effectTime != -1)
            {
                currentStateList[i].effectTime -= Time.deltaTime;
                if(currentStateList[i].effectTime <= 0)
                {
                    // Stepping the index back keeps the next state from being skipped after
                    // RemoveAt shifts the list.
                    RemoveState(i, false);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Periodic effect of a state: a positive healthRecover heals through GainHp, a negative one
    /// damages, and zero does nothing.
    /// </summary>
    public virtual void SetStateEffect(TowerStateData_SO currentState)
    {
        //血量Bonus
        if(currentState.healthRecover > 0)
        {
            GainHp(currentState.healthRecover, TowerDamageType.StateHeal);
        }

        if(currentState.healthRecover < 0)
        {
            GainHp(currentState.healthRecover, TowerDamageType.StateDamage);
        }
    }

    /// <summary>
    /// Applies a state's stat bonus: additive fields are added and multiplier fields are multiplied
    /// in. Health and cooldown are rescaled around each change to MaxHealth and AttackTime so their
    /// fractions stay the same. RemoveStateEffect mirrors it.
    /// </summary>
    public virtual void AddStateEffect(TowerStateData_SO data)
    {
        //血量Bonus
        float hpRate = (float)Health / MaxHealth;
        // Example: 80 of 100 health with +50 max health gives 120 of 150.
        maxHealthEncrease += data.maxHealthEncrease;
        Health = (int)(MaxHealth * hpRate);

        //加法Bonus
        //攻击力
        attackPowerEncrease += data.attackPowerEncrease;
        //冷却时间
        float timeRate = attackCooldown / AttackTime;
        attackTimeDecrease += data.attackTimeDecrease;
        attackCooldown = AttackTime * timeRate;
        //攻击范围
        attackRangeEncrease += data.attackRangeEncrease;
        //连发数量
        comboCountEncrease += data.comboCountEncrease;
        //连发间隔
        comboTimeDecrease += data.comboTimeDecrease;

        //乘法Bonus
        //攻击力
        attackPowerMulRate *= data.attackPowerMulRate;
        //冷却时间
        timeRate = attackCooldown / AttackTime;
        // Multipliers stack: two states each with an attack time rate of 0.8 give a combined rate
        // of 0.64.
        attackTimeMulRate *= data.attackTimeMulRate;
        attackCooldown = AttackTime * timeRate;

        //子弹Bonus
        //子弹数量
        bulletNumberEncrease += data.bulletNumberEncrease;
        //子弹角度
        bulletIntervalAngleDecrease += data.bulletIntervalAngleDecrease;
        //子弹速度
        bulletSpeedEncrease += data.bulletSpeedEncrease;
        //子弹穿透次数
        penetrationTimesEncrease += data.penetrationTimesEncrease;
        //子弹反弹次数
        bounceTimesEncrease += data.bounceTimesEncrease;
    }

    /// <summary>
    /// Undoes AddStateEffect for the same data: subtracts the additive fields and divides out the
    /// multipliers, again preserving the health and cooldown fractions.
    /// </summary>
    public virtual void RemoveStateEffect(TowerStateData_SO data)
    {
        //血量Bonus
        float hpRate = (float)Health / MaxHealth;
        maxHealthEncrease -= data.maxHealthEncrease;
        Health = (int)(MaxHealth * hpRate);

        //加法Bonus
        //攻击力
        attackPowerEncrease -= data.attackPowerEncrease;
        //冷却时间
        float timeRate = attackCooldown / AttackTime;
        attackTimeDecrease -= data.attackTimeDecrease;
        attackCooldown = AttackTime * timeRate;
        //攻击范围
        attackRangeEncrease -= data.attackRangeEncrease;
        //连发数量
        comboCountEncrease -= data.comboCountEncrease;
        //连发间隔
        comboTimeDecrease -= data.comboTimeDecrease;

        //乘法Bonus
        //攻击力
        attackPowerMulRate /= data.attackPowerMulRate;
        //冷却时间
        timeRate = attackCooldown / AttackTime;
        // Division reverses the earlier multiplication, so a state's multiplier must be non-zero
        // for its removal to restore the rate.
        attackTimeMulRate /= data.attackTimeMulRate;
        attackCooldown = AttackTime * timeRate;

        //子弹Bonus
        //子弹数量
        bulletNumberEncrease -= data.bulletNumberEncrease;
        //子弹角度
        bulletIntervalAngleDecrease -= data.bulletIntervalAngleDecrease;
        //子弹速度
        bulletSpeedEncrease -= data.bulletSpeedEncrease;
        //子弹穿透次数
        penetrationTimesEncrease -= data.penetrationTimesEncrease;
        //子弹反弹次数
        bounceTimesEncrease -= data.bounceTimesEncrease;
    }

    /// <summary>
    /// 增加状态，会叠加，新状态会顶掉旧状态
    /// </summary>
    /// <param name="towerStateData_SO"></param>
    /// <param name="effectTime"></param>
    public virtual void AddState(TowerStateData_SO towerStateData_SO, float effectTime)
    {
        // A null state is ignored.
        if(towerStateData_SO == null)
        {
            return; //无敌时间无限注意处理，记得放在数据配置里
        }

        //检测主动防御性状态
        foreach(var state in currentStateList)
        {
            // The add is blocked when any active state lists the new state's name in its
            // defenseStateTypes.
            foreach(var state_ in state.stateData.defenseStateTypes)
            {
                if(state_ == towerStateData_SO.towerStateName)
                {
                    return;
                }
            }
        }

        //计算新状态
        if(towerStateData_SO.canMulExsit == false)
        {
            //如果已有旧状态则更新持续时间
            for(int i = 0; i < currentStateList.Count; i++)
            {
                // For a state that cannot coexist with itself, a second add only extends the
                // existing timer, and only when that timer is finite and shorter. With 2 seconds
                // left, a 5 second add gives 5; with 5 seconds left, a 2 second add leaves 5. In
                // both cases no second entry or effect is added.
                if(currentStateList[i].stateData.towerStateName == towerStateData_SO.towerStateName)
                {
                    //无限时间出过问题，有必要无限时间的状态就得定义在startStateList里
                    if(currentStateList[i].effectTime != -1 && currentStateList[i].effectTime < effectTime)
                    {
                        currentStateList[i].effectTime = effectTime;
                    }

                    return;
                }
            }
        }

        CurrentTowerState currentState = new CurrentTowerState(towerStateData_SO, effectTime);

        //入场特效
        if(currentState.stateData.enterStateVFX != null)
        {
            Singleton<VFXManager>.Instance.InitVFX(currentState.stateData.enterStateVFX, transform.position, Vector2.right);
        }

        //常驻特效
        if(currentState.stateData.onStateVFX != null)
        {
            // The looping VFX object is stored on the entry so that RemoveState can return it to
            // the pool.
            currentState.onStateVFXObject =
                Singleton<VFXManager>.Instance.InitVFX(currentState.stateData.onStateVFX, transform.position, Vector2.right);
        }

        //效果添加
        currentStateList.Add(currentState);
        // The stat bonus is applied once per entry, so stackable states add up.
        AddStateEffect(currentState.stateData);

        //消除效果

        for(int i = currentStateList.Count - 1; i >= 0; i--)
        {
            // Runs backwards so RemoveAt does not shift entries not yet visited; every active
            // state whose name appears in the new state's defenseStateTypes is removed.
            if(towerStateData_SO.defenseStateTypes.Contains(currentStateList[i].stateData.towerStateName))
            {
                RemoveState(i, false);
            }
        }
    }

    /// <summary>
    /// Both overloads match by towerStateName, not by asset reference.
    /// </summary>
    public virtual bool HasState(string towerStateName)
    {
        for(int i = 0; i < currentStateList.Count; i++)
        {
            if(currentStateList[i].stateData.towerStateName == towerStateName)
            {
                return true;
            }
        }

        return false;
    }

    public virtual bool HasState(TowerStateData_SO towerStateData_SO)
    {
        for(int i = 0; i < currentStateList.Count; i++)
        {
            if(currentStateList[i].stateData.towerStateName == towerStateData_SO.towerStateName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes every entry with the same name, stepping the index back after each removal.
    /// </summary>
    public virtual void RemoveState(TowerStateData_SO towerState)
    {
        for(int i = 0; i < currentStateList.Count; i++)
        {
            if(currentStateList[i].stateData.towerStateName == towerState.towerStateName)
            {
                RemoveState(i, false);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the looping VFX to the pool, reverts the stat bonus and drops the entry. Unless
    /// removeAll is set, LevelBuffManager then refreshes this tower's level-wide states.
    /// </summary>
    public virtual void RemoveState(int stateIndex, bool removeAll = false)
    {
        //常驻特效
        if(currentStateList[stateIndex].onStateVFXObject != null)
        {
            Singleton<PoolManager>.Instance.PushObject(currentStateList[stateIndex].onStateVFXObject.gameObject);
        }

        RemoveStateEffect(currentStateList[stateIndex].stateData);
        currentStateList.RemoveAt(stateIndex);
        //如果去除指定状态的时候需要刷新全局状态，为了节约资源，删除全部状态结束后才刷新
        if(!removeAll)
        {
            Singleton<LevelBuffManager>.Instance.RefreshTowerState(this);
        }
    }

    /// <summary>
    /// Walks from the end so each RemoveAt leaves earlier indices valid; the refresh is skipped for
    /// every removal.
    /// </summary>
    public virtual void RemoveAllState()
    {
        for(int i = currentStateList.Count - 1; i >= 0; i--)
        {
            RemoveState(i, true);
        }

        currentStateList.Clear();
    }

    /// <summary>
    /// Maps a stat enum to its current value with every bonus included; types not listed return 0.
    /// </summary>
    public virtual float GetNormalElementValue(NormalElementType elementType)
    {
        if(elementType == NormalElementType.MaxHealth) return MaxHealth;
        if(elementType == NormalElementType.AttackPower) return AttackPower;
        if(elementType == NormalElementType.AttackTime) return AttackTime;
        if(elementType == NormalElementType.AttackRange) return AttackRange;
        if(elementType == NormalElementType.ComboCount) return ComboCount;
        if(elementType == NormalElementType.ComboTime) return ComboTime;
        if(elementType == NormalElementType.BulletNumber) return BulletNumber;
        if(elementType == NormalElementType.BulletSpeed) return BulletSpeed;
        if(elementType == NormalElementType.BulletIntervalAngle) return BulletIntervalAngle;
        if(elementType == NormalElementType.PenetrationTimes) return PenetrationTimes;
        if(elementType == NormalElementType.BounceTimes) return BounceTimes;
        return 0;
    }

    /// <summary>
    /// 获取弹药可配置的对应状态字段
    /// </summary>
    /// <param name="elementType"></param>
    /// <returns></returns>
    public virtual float GetSpecialElementValue(SpecialElementType elementType)
    {
        // Only types seeded in Awake are found; for those, the result is the tower's accumulated
        // bonus plus the data's base value, and for any other type it is 0.
        foreach(var value in specialValuesEncrease)
        {
            if(value.type == elementType)
            {
                return value.value + TowerData.GetSpecialElementValueData(elementType);
            }
        }

        return 0;
    }

    /// <summary>
    /// Adds to the bonus of a seeded type; a type not seeded in Awake is ignored without error.
    /// </summary>
    public virtual void AddSpecialElementValue(SpecialElementType elementType, float value)
    {
        foreach(var special in specialValuesEncrease)
        {
            if(special.type == elementType)
            {
                special.value += value;
                return;
            }
        }
        //没有相关加法Bonus记录，那没事了。
    }

    /// <summary>
    /// True only for the special types listed in TowerData.specialValues when Awake ran.
    /// </summary>
    public virtual bool HasSpecialElementValue(SpecialElementType elementType)
    {
        foreach(var value in specialValuesEncrease)
        {
            if(value.type == elementType)
            {
                return true;
            }
        }

        return false;
    }
}
