/*
 * Spawns enemy waves while a level runs, using a strength budget for each wave. On load it resets
 * its state and collects the scene's EnemySpawnpoint objects. Each time-state change unlocks the
 * prefabs and spawn points set for that day and time, and it adjusts the wave countdown. When the
 * countdown expires, the per-wave strength grows and is scaled by difficulty, time of day and
 * evening multipliers. GetNextSpawn then picks weighted spawn point and enemy pairs until it finds
 * none, and SpawnEnemies releases the chosen pairs over time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSpawnManager : Singleton<LevelSpawnManager>
{
    LevelData_SO levelData;
    bool levelStart;
    /// <summary>
    /// Prefabs unlocked so far. The list only grows during a level, and a prefab listed twice
    /// counts twice toward its spawn weight.
    /// </summary>
    List<GameObject> enemySpawnList = new List<GameObject>();
    /// <summary>
    /// Spawn points whose pushDay and pushTime have arrived; waves draw only from these.
    /// </summary>
    List<EnemySpawnpoint> enemySpawnpointList = new List<EnemySpawnpoint>();
    /// <summary>
    /// Every spawn point found at load, whether or not it is unlocked yet.
    /// </summary>
    List<EnemySpawnpoint> levelSpawnpointList = new List<EnemySpawnpoint>();
    int currentDay;
    TimeState currentTimeState;
    bool firstWave;
    float waveCooldown;
    float spawnStrengthPerWave;
    float spawnStrengthMulRate;
    float hpExtraMulRate = 1f;
    float spawnStrength;
    float levelStrengthPerWave;
    float levelStrength;
    /// <summary>
    /// Counts the waves spawned in the current evening; GetSpawnStrength uses it to step through
    /// eveningMulRate in a cycle.
    /// </summary>
    int eveningWaveCount = 0;


    // 获取攻势攻击强度
    public float StrengthPerSecond
    {
        // Example: a strength of 30 with an 8-second wave interval gives 3.75 per second. It does
        // not include the growth that AddSpawnStrength adds before the next wave.
        get
        {
            return GetSpawnStrength() / GetWaveCD(currentDay, currentTimeState);
        }
    }

    int selectedEnemyIndex;
    int selectedSpawnPointIndex;
    public float SpawnStrengthPerWave
    {
        get
        {
            return spawnStrengthPerWave;
        }
        set
        {
            spawnStrengthPerWave = value;
        }
    }
    public float SpawnStrengthMulRate
    {
        get
        {
            return spawnStrengthMulRate;
        }
        set
        {
            spawnStrengthMulRate = value;
        }
    }

    public float HpExtraMulRate
    {
        get
        {
            return hpExtraMulRate;
        }
        set
        {
            hpExtraMulRate = value;
        }
    }

    public List<GameObject> EnemySpawnList { get => enemySpawnList; set => enemySpawnList = value; }
    public List<EnemySpawnpoint> EnemySpawnpointList { get => enemySpawnpointList; set => enemySpawnpointList = value; }
    public void Update()
    {
        if (levelStart)
        {
            SpawnEnemyUpdate();
        }
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {

        ResetData();

        Init(levelData);
    }

    public void OnLevelStartEvent(LevelData_SO levelData)
    {
        levelStart = true;
    }

    /// <summary>
    /// The checks compare the old state in currentTimeState with the new one, which is why the
    /// field is updated only after them.
    /// </summary>
    public void OnTimeStateChangeEvent(int day, TimeState timeState)
    {

        if (currentTimeState == TimeState.Morning && timeState == TimeState.Afternoon)
        {
            // Min only shortens the countdown. Example: 8 seconds left with an afternoon interval
            // of 5 gives 5, while 3 seconds left stays 3.
            waveCooldown = Mathf.Min(waveCooldown, GetWaveCD(day, timeState));
        }

        if (currentTimeState == TimeState.Afternoon && timeState == TimeState.Evening)
        {
            eveningWaveCount = 0;
            waveCooldown = Mathf.Min(waveCooldown, GetWaveCD(day, timeState));
        }

        if (currentTimeState == TimeState.Evening && timeState == TimeState.Morning)
        {
            // Each new morning restarts the countdown in full. On the day equal to TotalDay,
            // spawning stops instead of reading that day's interval.
            if (day != levelData.TotalDay)
                waveCooldown = GetWaveCD(day, timeState);
            else
            {
                levelStart = false;
            }
        }
        currentTimeState = timeState;
        currentDay = day;
        foreach (var item in levelData.enemySpawnDataList)
        {
            if (item.pushDay == day && item.pushTime == timeState)
            {
                enemySpawnList.Add(item.enemyPrefab);
            }
        }

        foreach (var item in levelSpawnpointList)
        {
            if (item.pushDay == day && item.pushTime == timeState)
            {
                enemySpawnpointList.Add(item);
            }
        }

    }

    public void OnLevelOverEvent(bool isVictory)
    {
        levelStart = false;
    }
    public void ResetData()
    {
        spawnStrength = 0f;
        waveCooldown = 0;
        selectedEnemyIndex = selectedSpawnPointIndex = 0;
        firstWave = false;
        levelData = null;
        levelStart = false;
        enemySpawnList = new List<GameObject>();
        enemySpawnpointList = new List<EnemySpawnpoint>();
        levelSpawnpointList = new List<EnemySpawnpoint>();
        currentDay = 0;
        currentTimeState = TimeState.None;
        eveningWaveCount = 0;
    }

    public void Init(LevelData_SO levelData)
    {
        this.levelData = levelData;
        // Collects the active spawn points in the scene. None of them can be picked until
        // OnTimeStateChangeEvent unlocks it.
        foreach (var item in FindObjectsOfType<EnemySpawnpoint>())
        {
            levelSpawnpointList.Add(item);
        }
        spawnStrength = 0f;
        spawnStrengthPerWave = levelData.startStrength;
        levelStrength = 0f;
        levelStrengthPerWave = 0f;
        spawnStrengthMulRate = 1f;
        currentTimeState = TimeState.Morning;
        // The first wave is due one second after the first morning ends.
        waveCooldown = levelData.dayDataList[0].MorningSecond + 1;
    }



    public float GetWaveCD(int day, TimeState timeState)
    {
        // Example: waveCD 10 with a difficulty and time-of-day rate of 0.8 gives an interval of 8
        // seconds. The day must be a valid index into dayDataList.
        return levelData.dayDataList[day].waveCD * ConstManager.Instance.gameConstConfig.GetWaveCdRate(GameDataManager.Instance.LevelDifficulty, timeState);
    }

    /// <summary>
    /// Example: a per-wave strength of 20, a difficulty rate of 1.5 and a multiplier of 1, in the
    /// evening with eveningMulRate [1, 2] and eveningWaveCount 3, gives index 3 % 2 = 1, so 20 *
    /// 1.5 * 1 * 2 = 60.
    /// </summary>
    public float GetSpawnStrength()
    {
        float spawnStrength = 0f;

        spawnStrength = spawnStrengthPerWave;
        spawnStrength *= ConstManager.Instance.gameConstConfig.GetStrengthMulRate(GameDataManager.Instance.LevelDifficulty, currentTimeState);
        spawnStrength *= SpawnStrengthMulRate;

        if (currentTimeState == TimeState.Evening)
        {
            spawnStrength *= ConstManager.Instance.gameConstConfig.eveningMulRate[eveningWaveCount % ConstManager.Instance.gameConstConfig.eveningMulRate.Count];
        }

        Debug.Log("Wave Strength:" + spawnStrength);
        return spawnStrength;
    }

    public void AddSpawnStrength()
    {
        // Called once before each wave's strength is computed, so even the first wave includes one
        // increase.
        spawnStrengthPerWave += levelData.dayDataList[currentDay].addtionStrengthPerWave * ConstManager.Instance.gameConstConfig.GetAddtionRate(GameDataManager.Instance.LevelDifficulty, currentTimeState);
    }

    public void SpawnEnemyUpdate()
    {
        if (!levelStart)
        {

            return;
        }


        // Uses frame time, so the countdown follows Time.timeScale.
        waveCooldown -= Time.deltaTime;
        if (waveCooldown <= 0)
        {
            // The countdown is reset to a full interval; the time it ran past zero is discarded.
            waveCooldown = GetWaveCD(currentDay, currentTimeState);
            AddSpawnStrength();
            spawnStrength = GetSpawnStrength();
            // The budget never drops below 1, even if the multipliers bring it to 0 or less.
            if (spawnStrength <= 1)
            {
                spawnStrength = 1f;
            }

            // firstWave is cleared only by ResetData, so the event is raised once per load, even
            // if this wave picks no enemies.
            if (!firstWave)
            {
                firstWave = true;
                LevelEventHander.CallSpawnFirstEnemyEvent();
            }

            List<Vector2Int> spawnList = new List<Vector2Int>();
            // Each pick subtracts the enemy's scaled strength from spawnStrength, and GetNextSpawn
            // filters by that value, so the loop ends when it can make no pick. Each pair stores
            // the spawn point index in x and the enemy index in y.
            while (GetNextSpawn(enemySpawnList, enemySpawnpointList))
            {
                // strengthMulRate is indexed by the day, capped at its last entry. With 3 entries,
                // day 5 uses index 2.
                spawnStrength -= enemySpawnList[selectedEnemyIndex].GetComponent<Enemy>().enemyData.enemyStrength * levelData.strengthMulRate[Mathf.Min(currentDay, levelData.strengthMulRate.Length - 1)];
                spawnList.Add(new Vector2Int(selectedSpawnPointIndex, selectedEnemyIndex));

            }
            StartCoroutine(SpawnEnemies(spawnList));
            if (currentTimeState == TimeState.Evening)
            {
                // Counted after the wave is built, so the next evening wave uses the next
                // multiplier.
                eveningWaveCount += 1;
            }
        }
    }

    /// <summary>
    /// Returns its picks through selectedSpawnPointIndex and selectedEnemyIndex. The spawn point is
    /// chosen by a weighted roll. Example: spawn values 1 and 3 give a total of 4; a roll of 2.5
    /// becomes 1.5 after the first point and -1.5 after the second, so index 1 is chosen.
    /// </summary>
    public bool GetNextSpawn(List<GameObject> enemySpawnList, List<EnemySpawnpoint> enemySpawnpointList)
    {
        if (enemySpawnList.Count == 0 || enemySpawnpointList.Count == 0)
        {
            return false;
        }

        selectedEnemyIndex = selectedSpawnPointIndex = -1;

        selectedSpawnPointIndex = 0;
        float spawnPointSpawnValue = 0;
        foreach (var item in enemySpawnpointList)
        {
            spawnPointSpawnValue += item.spawnValue;
        }
        float selectedSpawnPointValue = UnityEngine.Random.Range(0, spawnPointSpawnValue);
        for (int i = 0; i < enemySpawnpointList.Count; i++)
        {
            selectedSpawnPointValue -= enemySpawnpointList[i].spawnValue;
            if (selectedSpawnPointValue <= 0)
            {
                selectedSpawnPointIndex = i;
                break;
            }
        }
        if (selectedSpawnPointIndex == -1)
        {
            return false;
        }


        // Only enemies that fit the remaining budget and are allowed at the chosen point count
        // toward the weight total. An empty approveEnemyTypes allows every type.
        float enemyValue = 0;
        foreach (var item in enemySpawnList)
        {
            if (item.GetComponent<Enemy>().enemyData.enemyStrength * levelData.strengthMulRate[Mathf.Min(currentDay, levelData.strengthMulRate.Length - 1)] > spawnStrength)
            {
                continue;
            }
            if (enemySpawnpointList[selectedSpawnPointIndex].approveEnemyTypes.Count == 0 || enemySpawnpointList[selectedSpawnPointIndex].approveEnemyTypes.Contains(item.GetComponent<Enemy>().enemyData.enemyType))
            {
                enemyValue += item.GetComponent<Enemy>().enemyData.enemySpawnValue;
            }
        }

        float selectedEnemyValue = UnityEngine.Random.Range(0, enemyValue);

        for (int i = 0; i < enemySpawnList.Count; i++)
        {
            if (enemySpawnList[i].GetComponent<Enemy>().enemyData.enemyStrength * levelData.strengthMulRate[Mathf.Min(currentDay, levelData.strengthMulRate.Length - 1)] > spawnStrength)
            {
                continue;
            }
            if (enemySpawnpointList[selectedSpawnPointIndex].approveEnemyTypes.Count == 0 || enemySpawnpointList[selectedSpawnPointIndex].approveEnemyTypes.Contains(enemySpawnList[i].GetComponent<Enemy>().enemyData.enemyType))
            {
                selectedEnemyValue -= enemySpawnList[i].GetComponent<Enemy>().enemyData.enemySpawnValue;
                if (selectedEnemyValue <= 0)
                {
                    selectedEnemyIndex = i;
                    break;
                }
            }
        }


        // Returns false when no enemy is both affordable and allowed at the chosen point.
        if (selectedEnemyIndex == -1 || selectedSpawnPointIndex == -1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each 0.05-second step of frame time adds count / 40 to spawnValue, so a wave of any size is
    /// spread over about 2 seconds. Example: 20 pairs add 0.5 per step, which releases one enemy
    /// every 0.1 seconds.
    /// </summary>
    public IEnumerator SpawnEnemies(List<Vector2Int> spawnList)
    {
        if (spawnList.Count == 0)
        {
            yield break;
        }
        float spawnCount = spawnList.Count / 40f;
        float spawnValue = 0f;

        float restTime = Time.deltaTime;
        for (int spawnIndex = 0; spawnIndex < spawnList.Count;)
        {
            if (!levelStart)
            {
                break;
            }
            // Once the time manager reports morning, the rest of the wave is dropped.
            while (Singleton<LevelTimeManager>.Instance.TimeState == TimeState.Morning)
            {
                yield break;
            }
            while (spawnValue < 1f && levelStart)
            {
                if (restTime >= 0.05f)
                {
                    restTime -= 0.05f;
                    spawnValue += spawnCount;
                }
                else
                {
                    yield return null;
                    restTime += Time.deltaTime;
                }
            }

            // This is false only when the wait ended because levelStart turned false; the next
            // pass then breaks out of the loop.
            if (spawnValue >= 1)
            {
                // Both lists only grow while a level runs, so the stored indices still point to
                // the entries chosen earlier.
                enemySpawnpointList[spawnList[spawnIndex].x].SpawnEnemy(enemySpawnList[spawnList[spawnIndex].y], levelData.strengthMulRate[Mathf.Min(currentDay, levelData.strengthMulRate.Length - 1)]);
                spawnValue -= 1f;
            }
            spawnIndex += 1;
        }
    }
}
