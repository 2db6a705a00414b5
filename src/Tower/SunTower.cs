/*
 * Runs a central tower that pays out money and rock on timers and drives the level's day cycle. On
 * each new day it revives and buffs every tower and damages enemies in growing rings. On the last
 * day it clears the whole map. From the evening before the last day it plays three staged power-up
 * effects. Its damage handling can trigger threshold explosions, and it can spend the level's
 * delay-win to survive. If it dies outside a win or loss, it unloads the level and destroys every
 * tower in growing rings. The event subscriptions in OnEnable/OnDisable connect it to the level's
 * day and time events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class SunTower : Tower
{
    /// <summary>
    /// State added to each tower that ReviveTowers revives when addstate is true, lasting
    /// stateEffectTime seconds.
    /// </summary>
    public TowerStateData_SO towerBuff;

    /// <summary>
    /// Used twice by ReviveTowers: as the buff duration and as the invincibility seconds added to
    /// every revived tower.
    /// </summary>
    public float stateEffectTime = 20f;

    /// <summary>
    /// Seconds left until the next rock payout. Awake sets the first wait to 18 s; later waits come
    /// from GetSpecialElementValue.
    /// </summary>
    private float rockProduceCooldown;

    /// <summary>
    /// Seconds left until the next money payout. The first wait is 5 s; later ones come from
    /// GetSpecialElementValue.
    /// </summary>
    private float moneyProduceCooldown;

    /// <summary>
    /// Kept so that OnEnterDeath and LastEXKill can stop the staged power-up effects once they have
    /// started.
    /// </summary>
    private ParticleSystem raisePowerVFX;
    private ParticleSystem raisePowerVFX2;
    private ParticleSystem raisePowerVFX3;

    private ParticleSystem fullPowerVFX;

    /// <summary>
    /// Countdowns in seconds, set in OnTimeStateChangeEvent. Zero means idle, so Update starts each
    /// later effect at most once per countdown.
    /// </summary>
    private float phase2Delay;
    private float phase3Delay;

    /// <summary>
    /// Radius that CheckEnemy searches for enemies. Awake replaces this default with a random
    /// value.
    /// </summary>
    private float approveRange = 1.5f;

    /// <summary>
    /// Set only by OnUpgrade for Repack1 at level 4. Until then CheckHpRate does nothing.
    /// </summary>
    private bool upgrade4A = false;

    /// <summary>
    /// One-shot flags for the 2/3, 1/3 and 10% health thresholds in CheckHpRate. OnUpgrade and
    /// ReviveTower() re-arm them.
    /// </summary>
    private bool damage66 = true;
    private bool damage33 = true;
    private bool damage0 = true;

    protected override void Awake()
    {
        base.Awake();
        moneyProduceCooldown = 5f;
        rockProduceCooldown = 18f;
        // Each instance gets its own CheckEnemy radius in 0.6–2.4.
        approveRange = Random.Range(0.6f, 2.4f);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Static events keep their handlers, so the removal in OnDisable stops a disabled tower
        // from reacting to later days.
        LevelEventHander.TimeStateChangeEvent += OnTimeStateChangeEvent;
        LevelEventHander.StartNewDayEvent += OnStartNewDayEvent;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LevelEventHander.TimeStateChangeEvent -= OnTimeStateChangeEvent;
        LevelEventHander.StartNewDayEvent -= OnStartNewDayEvent;
    }

    /// <summary>
    /// Each new day grants 5 s of invincibility before any early return. Day 0 gets no flash,
    /// revive or attack. With TotalDay 5, days 1–4 glow and damage enemies in rings, and day 5 runs
    /// the full clear with 10 s of invincibility.
    /// </summary>
    private void OnStartNewDayEvent(int day)
    {
        InvincibleTime = 5f;
        if (day != 0)
        {
            Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        }
        // The tower's grid position is passed as (y, x). If it is outside the map, the revive and
        // attacks are skipped, but the invincibility and flash above still apply.
        if (!Singleton<MapDataManager>.Instance.CheckIsInMap(Singleton<MapDataManager>.Instance.WorldToArrayPos(transform.position).y,
                Singleton<MapDataManager>.Instance.WorldToArrayPos(transform.position).x, true))
        {
            return;
        }
        if (!Singleton<LevelBuffManager>.Instance.noHealSunTower)
        {
            ReviveTower(day);
        }
        if (day != 0 && day != Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay)
        {
            Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerGlowVFX, transform.position, Vector2.right);
            if (!Singleton<LevelBuffManager>.Instance.noDamageSunTower)
            {
                KillEnemies();
            }
        }
        if (day == Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay)
        {
            Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerGlowVFX, transform.position, Vector2.right);
            InvincibleTime = 10f;
            KillAllEnemys();
        }
    }

    private void OnTimeStateChangeEvent(int day, TimeState timeState)
    {
        // Fires only on the evening of the second-to-last day. For example, with TotalDay 5 that
        // is day 4.
        if (day + 1 == Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay && timeState == TimeState.Evening)
        {
            // With a 90-second evening, phase 2 starts after 30 s and phase 3 after 60 s,
            // splitting the evening into thirds.
            phase2Delay = Singleton<LevelDataManager>.Instance.LevelData_SO.dayDataList[day].EveningSecond / 3;
            phase3Delay = phase2Delay * 2;
            raisePowerVFX = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerRaisePower1VFX, transform.position, Vector2.right);
        }
    }

    protected override void Update()
    {
        base.Update();
        // Each phase countdown is clamped to 0 when it crosses zero, so its effect starts once and
        // is not restarted.
        if (phase2Delay > 0)
        {
            phase2Delay -= Time.deltaTime;
            if (phase2Delay <= 0)
            {
                phase2Delay = 0;
                if (Singleton<LevelTimeManager>.Instance.CurrentDay == 2 || Singleton<LevelTimeManager>.Instance.CurrentDay >= 2)
                {
                    raisePowerVFX2 = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerRaisePower2VFX, transform.position, Vector2.right);
                }
            }
        }
        if (phase3Delay > 0)
        {
            phase3Delay -= Time.deltaTime;
            if (phase3Delay <= 0)
            {
                phase3Delay = 0;
                if (Singleton<LevelTimeManager>.Instance.CurrentDay == 1 || Singleton<LevelTimeManager>.Instance.CurrentDay >= 1)
                {
                    raisePowerVFX3 = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerRaisePower3VFX, transform.position, Vector2.right);
                }
            }
        }
        if (towerActiveState != TowerActiveState.Death && !Singleton<LevelBuffManager>.Instance.poorSunTower)
        {
            moneyProduceCooldown -= Time.deltaTime;
            if (moneyProduceCooldown <= 0.0)
            {
                // Adding the interval, instead of assigning it, keeps the overshoot. A timer at
                // -0.03 with a 5 s interval waits 4.97 s, so payouts don't drift.
                moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);
                int money = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
                Singleton<LevelDataManager>.Instance.GainMoney(money);
                Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(transform.position, money);
                AttackAnime();
            }
        }
        if (towerActiveState != TowerActiveState.Death && !Singleton<LevelBuffManager>.Instance.poorSunTower)
        {
            rockProduceCooldown -= Time.deltaTime;
            if (rockProduceCooldown <= 0.0)
            {
                rockProduceCooldown += GetSpecialElementValue(SpecialElementType.RockProduceCooldown);
                int rock = (int)GetSpecialElementValue(SpecialElementType.RockProduction);
                Singleton<LevelDataManager>.Instance.GainRock(rock);
                Singleton<DamageNumberManager>.Instance.CreateRockProduceNumber(transform.position, rock);
                AttackAnime();
            }
        }
        // Enemy proximity only matters while the level is in its fight state.
        if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Fight)
        {
            CheckEnemy();
        }
    }

    /// <summary>
    /// Active only on the day before the last. If any enemy is within approveRange while the
    /// delay-win is in use, the tower spends it for 2 s of invincibility.
    /// </summary>
    public void CheckEnemy()
    {
        if (Singleton<LevelTimeManager>.Instance.CurrentDay != Singleton<LevelDataManager>.Instance.LevelData_SO.TotalDay - 1)
        {
            return;
        }
        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, approveRange, TowerData.attackLayer);
        if (enemies.Length != 0 && Singleton<LevelTimeManager>.Instance.UsingDelayWin())
        {
            InvincibleTime += 2f;
            Singleton<LevelTimeManager>.Instance.StopDelayWin();
        }
    }

    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        // Both production cooldowns are scaled by AttackTimeMulRate. For example, a base of 5 s at
        // rate 0.8 gives 4 s between payouts. Other element types pass through unchanged.
        if (elementType == SpecialElementType.MoneyProduceCooldown)
        {
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        if (elementType == SpecialElementType.RockProduceCooldown)
        {
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        return base.GetSpecialElementValue(elementType);
    }

    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        // Electric damage is zeroed, but healing of that type still goes through.
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        // With the fragile buff, any damage removes all current health regardless of its size.
        if (value < 0 && Singleton<LevelBuffManager>.Instance.fragialSunTower)
        {
            base.GainHp(-Health, damageType);
        }
        else
        {
            // The threshold check runs before the damage lands, while invincibility is off,
            // because CheckHpRate works from the health after this hit.
            if (value < 0 && InvincibleTime <= 0f)
            {
                CheckHpRate(value);
            }
            base.GainHp(value, damageType);
        }
        // After the hit, if health is below 20% of max and the delay-win is available, it is spent
        // for 2 s of invincibility plus 50–399 health.
        if (Health < MaxHealth * 0.2f && Singleton<LevelTimeManager>.Instance.UsingDelayWin())
        {
            InvincibleTime += 2f;
            Health += Random.Range(50, 400);
            Singleton<LevelTimeManager>.Instance.StopDelayWin();
        }
    }

    /// <summary>
    /// Fires at most one explosion per hit, checking the highest threshold first. With MaxHealth
    /// 300, Health 250 and a -200 hit, the rate is 50/300 ≈ 0.17. Only the 2/3 flag fires; the 1/3
    /// threshold waits for a later hit.
    /// </summary>
    public void CheckHpRate(int value)
    {
        if (value >= 0)
        {
            return;
        }
        if (!upgrade4A)
        {
            return;
        }
        float hpRate = (Health + value) / (float)MaxHealth;
        if (hpRate <= 2f / 3 && damage66)
        {
            damage66 = false;
            MiniExplosion();
            return;
        }
        if (hpRate <= 1f / 3 && damage33)
        {
            damage33 = false;
            MiniExplosion();
            return;
        }
        if (hpRate <= 0.1f && damage0)
        {
            damage0 = false;
            MiniExplosion();
            return;
        }
    }

    /// <summary>
    /// Adds 2 s of invincibility and hits every collider on the attack layer within 1.5 units. It
    /// expects each one to carry an Enemy.
    /// </summary>
    public void MiniExplosion()
    {
        InvincibleTime += 2f;
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerHugeDamage, transform.position, Vector2.right);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.towerRevive);
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 1.5f, TowerData.attackLayer);
        foreach (Collider2D collider in colliders)
        {
            // Integer damage of half of (MaxHealth + 40), truncated toward zero. MaxHealth 100
            // gives -70.
            collider.GetComponent<Enemy>().GainHp(-(collider.GetComponent<Enemy>().MaxHealth + 40) / 2, false);
        }
    }

    /// <summary>
    /// If the delay-win is available, the tower spends it to set a small health value and add 2 s
    /// of invincibility. The effects are still stopped, and the collapse still starts unless the
    /// level is already won or lost. In that case the base death handling runs only inside
    /// KillTowers, after its delay.
    /// </summary>
    public override void OnEnterDeath()
    {
        if (Singleton<LevelTimeManager>.Instance.UsingDelayWin())
        {
            Health = Random.Range(0, 50);
            InvincibleTime += 2f;
            Singleton<LevelTimeManager>.Instance.StopDelayWin();
        }
        raisePowerVFX?.Stop();
        raisePowerVFX2?.Stop();
        raisePowerVFX3?.Stop();
        if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Win || Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Lose)
        {
            return;
        }
        StartCoroutine(KillTowers());
    }

    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        base.OnUpgrade(level, repack);
        // The flash colour is looked up by the new level, so the configured array must have an
        // entry for each reachable level.
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ConstManager>.Instance.towerConstConfig.SunTowerUpgradeFlashColor[level], 0.5f);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(0.8f, 0.1f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.sunTowerUpgrade);
        // The tower's level becomes the level's tech level, and the tech-upgrade event is raised
        // on every upgrade.
        Singleton<LevelDataManager>.Instance.TechLevel = level;
        LevelEventHander.CallTechUpgradeEvent(level);
        if (repack == TowerRepackType.Repack1)
        {
            if (level == 4)
            {
                upgrade4A = true;
                damage66 = true;
                damage33 = true;
                damage0 = true;
            }
        }
    }

    /// <summary>
    /// ReviveTowers calls this on every tower, including this one. After the Repack1 level 4
    /// upgrade, each revive re-arms all three threshold explosions.
    /// </summary>
    public override void ReviveTower()
    {
        base.ReviveTower();
        if (upgrade4A)
        {
            damage66 = true;
            damage33 = true;
            damage0 = true;
        }
    }

    public void KillAllEnemys()
    {
        StartCoroutine(KillAllEnemies());
    }

    public void KillEnemies()
    {
        StartCoroutine(KillEnemiesIE());
    }

    /// <summary>
    /// After 1 s, it scans circles of radius 1, 2, … up to the map diagonal + 5. A 20×15 map gives
    /// 25 + 5 = 30 rings, about 3 s at 0.1 s each. flagDict makes each enemy take one hit even
    /// though larger circles include the inner ones again.
    /// </summary>
    public IEnumerator KillEnemiesIE()
    {
        yield return new WaitForSeconds(1.0f);
        int maxDis = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
        Dictionary<Collider2D, bool> flagDict = new Dictionary<Collider2D, bool>();
        for (int i = 1; i <= maxDis; i++)
        {
            Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, i, TowerData.attackLayer);
            foreach (Collider2D enemy in enemies)
            {
                if (!flagDict.ContainsKey(enemy))
                {
                    flagDict.Add(enemy, true);
                    var damageRate = Singleton<ConstManager>.Instance.gameConstConfig.GetDifficultyConfig(Singleton<GameDataManager>.Instance.LevelDifficulty).damageRate;
                    // Enemies within radius 8 get KillSelf(true). Farther ones lose their current
                    // health times the difficulty's damage rate, truncated. For example, Health
                    // 200 at rate 0.5 loses 100.
                    if (i <= 8)
                    {
                        enemy.GetComponent<Enemy>().KillSelf(true);
                    }
                    else
                    {
                        enemy.GetComponent<Enemy>().GainHp(-(int)(enemy.GetComponent<Enemy>().Health * damageRate), true);
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Plays the charge effect, waits 4.5 s, then sweeps the same growing rings as KillEnemiesIE.
    /// There is no per-enemy record, so anything still found inside a later circle is processed
    /// again.
    /// </summary>
    public IEnumerator KillAllEnemies()
    {
        fullPowerVFX = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerFullPowerVFX, transform.position, Vector2.right);
        yield return new WaitForSeconds(4.5f);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(4f, 0.2f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.sunTowerWave);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerExploseVFX, transform.position, Vector2.right);
        int maxDis = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
        for (int i = 1; i <= maxDis; i++)
        {
            Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, i, TowerData.attackLayer);
            foreach (Collider2D enemy in enemies)
            {
                bool killSelf = false;
                // When a circle holds more than 40 enemies, each one's flag is true with chance
                // 41/n. For example, 100 enemies gives Random.Range values 0–99, and 41 of them
                // are ≤ 40.
                if (enemies.Length <= 40)
                {
                    killSelf = true;
                }
                else
                {
                    killSelf = Random.Range(0, enemies.Length) > 40 ? false : true;
                }
                enemy.GetComponent<Enemy>().KillSelf(killSelf);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Day 0 returns before the sound, so the first day starts with no revive.
    /// </summary>
    public void ReviveTower(int day, bool addstate = true)
    {
        if (day == 0)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.sunTowerGlowAudioClip);
        StartCoroutine(ReviveTowers(addstate));
    }

    /// <summary>
    /// The tower list is taken once, after 1.5 s. The 0.05 s step revives towers one after another,
    /// so 20 towers take 1 s. A tower destroyed during these waits compares equal to null and is
    /// skipped.
    /// </summary>
    public IEnumerator ReviveTowers(bool addstate)
    {
        yield return new WaitForSeconds(1.5f);
        Tower[] towers = FindObjectsOfType<Tower>();
        foreach (Tower t in towers)
        {
            if (t == null)
            {
                continue;
            }
            t.ReviveTower();
            if (addstate)
            {
                t.AddState(towerBuff, stateEffectTime);
            }
            t.InvincibleTime += stateEffectTime;
            yield return new WaitForSeconds(0.05f);
        }
    }

    public IEnumerator KillTowers()
    {
        // Unloads the level first, then gives 12 s of invincibility to cover the 4.2 s death
        // effect before the base death handling runs.
        Singleton<GameManager>.Instance.UnloadLevel(false, false, false);
        InvincibleTime = 12f;
        ParticleSystem ps = Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerEnterDeathVFX, transform.position, Vector2.right);
        ps.Play();
        yield return new WaitForSeconds(4.2f);
        base.OnEnterDeath();
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.sunTowerDeath);
        ps.Stop();
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerDeathVFX, transform.position, Vector2.right);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(5f, 0.3f);
        int maxDis = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
        Tower[] towers = FindObjectsOfType<Tower>();
        // Each 0.05 s ring destroys other towers closer than i units, using the list captured
        // above. Towers that are already destroyed read as null and are skipped.
        for (int i = 1; i <= maxDis; i++)
        {
            foreach (Tower t in towers)
            {
                if (t == null || t == this)
                {
                    continue;
                }
                if (Vector2.Distance(t.transform.position, transform.position) < i)
                {
                    if (t.TowerActiveState != TowerActiveState.Death)
                    {
                        t.OnEnterDeath();
                    }
                    Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, t.transform.position, Vector2.right);
                    Destroy(t.gameObject);
                    // Destroy takes effect at the end of the frame, so the position read here
                    // still belongs to the removed tower.
                    Singleton<MapTowerManager>.Instance.DelTower(t.transform.position);
                }
            }
            yield return new WaitForSeconds(0.05f);
        }
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, transform.position, Vector2.right);
        Destroy(gameObject);
        Singleton<MapTowerManager>.Instance.DelTower(transform.position);
    }

    public void LastKill()
    {
        StartCoroutine(LastEXKill());
    }

    /// <summary>
    /// The final sequence: unloads the level, fades this tower and its icon to black over 4.5 s,
    /// stops the power-up effects, then sweeps rings that kill enemies and destroy other towers
    /// together. It removes itself 3 s after the last ring.
    /// </summary>
    public IEnumerator LastEXKill()
    {
        Singleton<GameManager>.Instance.UnloadLevel(true, false, false);
        GetComponent<SpriteRenderer>().DOColor(Color.black, 4.5f);
        IconOutline.GetComponent<SpriteRenderer>().DOColor(Color.black, 4.5f);
        IconImage.GetComponent<SpriteRenderer>().DOColor(Color.black, 4.5f);
        raisePowerVFX?.Stop();
        raisePowerVFX2?.Stop();
        raisePowerVFX3?.Stop();
        InvincibleTime = 12f;
        yield return new WaitForSeconds(4.5f);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(4f, 0.2f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.sunTowerWave);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.sunTowerExploseVFX, transform.position, Vector2.right);
        int maxDis = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
        Tower[] towers = FindObjectsOfType<Tower>();
        for (int i = 1; i <= maxDis; i++)
        {
            // The colour is forced to black on each ring, so the tower stays black whatever the
            // tween is doing.
            GetComponent<SpriteRenderer>().color = Color.black;
            IconOutline.GetComponent<SpriteRenderer>().color = Color.black;
            IconImage.GetComponent<SpriteRenderer>().color = Color.black;
            Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, i, TowerData.attackLayer);
            foreach (Collider2D enemy in enemies)
            {
                bool killSelf = false;
                if (enemies.Length <= 40)
                {
                    killSelf = true;
                }
                else
                {
                    killSelf = Random.Range(0, enemies.Length) > 40 ? false : true;
                }
                enemy.GetComponent<Enemy>().KillSelf(killSelf);
            }
            foreach (Tower t in towers)
            {
                if (t == null || t == this)
                {
                    continue;
                }
                if (Vector2.Distance(t.transform.position, transform.position) < i)
                {
                    if (t.TowerActiveState != TowerActiveState.Death)
                    {
                        t.OnEnterDeath();
                    }
                    Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, t.transform.position, Vector2.right);
                    Destroy(t.gameObject);
                    Singleton<MapTowerManager>.Instance.DelTower(t.transform.position);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(3.0f);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerSell, transform.position, Vector2.right);
        Destroy(gameObject);
        Singleton<MapTowerManager>.Instance.DelTower(transform.position);
    }

}
