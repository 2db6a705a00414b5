/*
 * Stage tests that start the real game and play a level through TestGame. The helpers jump the day
 * clock to a given second, skip to the next day, spawn a test enemy from a named spawner, look for
 * playing music and wait for a title text. Each test then checks wave strength, charges, music,
 * revivals, clock rewinds, map changes and weather at the seconds and days the stage sets them.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class StageTests
{
    /// <summary>
    /// Shortcuts to live singletons; they are read fresh on each use, so they follow a restart by
    /// Play.
    /// </summary>
    static LevelTimeManager Clock => LevelTimeManager.Instance;
    static float Strength => LevelSpawnManager.Instance.SpawnStrengthMulRate;
    static SunTower Sun => Object.FindObjectOfType<SunTower>();
    static string Title => DamageNumberManager.Instance.titleFadeText.GetComponent<TMPro.TextMeshProUGUI>().text;

    // A stage's challenge from its start into the fight.
    static void Play(string level, int challenge, Difficulty difficulty = Difficulty.Normal)
    {
        StartGame(difficulty);
        // Loads the level by calling the game's LoadLevel, waits 3 s, then starts the fight with
        // the prepare panel's button.
        TestGame.Play($"call GameManager.LoadLevel Levels/{level} {challenge} false", "wait 3", "click PrepareStartButton");
    }

    // The day's clock runs on to the given second.
    static void At(float second)
    {
        // The clock is set 0.01 s short and one step carries it across, so whatever is timed for
        // that second happens in this step. For example, At(140) sets 139.99, and the step passes
        // 140.
        Clock.CurrentSecond = second - 0.01f;
        Engine.Step();
    }

    /// <summary>
    /// Jumps to the current day's TotalSecond, the end of the day, so the step crosses into the
    /// next day.
    /// </summary>
    static void NextDay() => At(LevelDataManager.Instance.LevelData_SO.dayDataList[Clock.CurrentDay].TotalSecond);

    // A circle from the far spawner, as the spawner makes one.
    static Enemy Enemy()
    {
        // Throws if no spawner named EnemySpawnpoint1 exists in the loaded stage.
        EnemySpawnpoint spawner = Object.FindObjectsOfType<EnemySpawnpoint>().First(s => s.name == "EnemySpawnpoint1");
        // Taken from the pool so the enemy is handled like a spawned one.
        Enemy enemy = PoolManager.Instance.GetObject(Resources.Load<GameObject>("Enemies/NormalCircal")).GetComponent<Enemy>();
        enemy.Init(spawner.transform.position, 1f, spawner.targetList, 0, false, true);
        return enemy;
    }

    static bool Music(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == clip);

    // The title queue shows the text within 20 s.
    static bool Shows(string text)
    {
        // At most 1000 steps; the title is checked again after the loop so a miss returns false.
        for (int i = 0; i < 1000 && Title != text; i++)
            Engine.Step();
        return Title == text;
    }

    [Fact]
    public void OnThe78sLastDayTheWavesGrowAt140AndTheSunTowerAndMiniSunsAreRevivedAndInvincibleAt198And245()
    {
        Play("Level7-8", 0);
        Stage7_8Controller stage = Object.FindObjectOfType<Stage7_8Controller>();
        // Five day ends bring the clock to day index 5, the last day in this stage.
        for (int day = 0; day < 5; day++)
            NextDay();
        Assert.Equal(5, Clock.CurrentDay);

        At(139.95f);
        Assert.Equal(1f, Strength);
        At(140f);
        // Strength stays 1 up to 139.95 s and turns 1.4 at 140 s.
        Assert.Equal(1.4f, Strength, 3);

        // Invincibility is cleared first so the 500 damage lands and there is something for the
        // revival to heal.
        Sun.InvincibleTime = 0;
        Sun.GainHp(-500, TowerDamageType.EnemyBody);
        At(197.95f);
        Assert.False(stage.chargeA.isPlaying);
        At(198f);
        Assert.True(Music("TheLastTower"));
        Assert.True(stage.chargeA.isPlaying);
        Assert.All(Object.FindObjectsOfType<MiniSunTower>(), t => Assert.True(t.InvincibleTime > 4.9f));
        // 1.6 s after 198 s the sun tower is back to full health.
        Engine.Run(1.6f);
        Assert.Equal(Sun.MaxHealth, Sun.Health);
        Assert.True(Shows("The sun rises once more"));

        At(244.95f);
        Assert.False(stage.chargeB.isPlaying);
        At(245f);
        Assert.True(stage.chargeB.isPlaying);
        // At 245 every sun and mini sun tower has more than 50 s of invincibility.
        Assert.All(Object.FindObjectsOfType<Tower>().Where(t => t is SunTower || t is MiniSunTower), t => Assert.True(t.InvincibleTime > 50f));
        Assert.True(Shows("The last tower stands"));
    }

    [Fact]
    public void In78BTheWavesAreHalvedBelowImpossibleGrowFrom140EachDayAndFallBackAtDawnWhenTheEnemiesAreKilled()
    {
        Play("Level7-8", 1);
        // Challenge 1 below Impossible halves the base strength to 0.5.
        Assert.Equal(0.5f, Strength);
        At(139.95f);
        Assert.Equal(0.5f, Strength);
        At(140f);
        // 0.7 = 0.5 × 1.4, the same ratio as 1 to 1.4 on the last day of challenge 0.
        Assert.Equal(0.7f, Strength, 3);

        LevelBuffManager.Instance.noDamageSunTower = true;   // the sun tower's own dawn kill is not the stage's
        Enemy enemy = Enemy();
        // At dawn strength drops back to 0.5; the enemy is still alive 1.9 s later and dead by 3.4
        // s.
        NextDay();
        Assert.Equal(0.5f, Strength, 3);
        Engine.Run(1.9f);
        Assert.NotEqual(EnemyState.Death, enemy.EnemyState);
        Engine.Run(1.5f);
        Assert.Equal(EnemyState.Death, enemy.EnemyState);

        // On Impossible the halving is not applied: the base is 1 and 140 s gives 1.4.
        Play("Level7-8", 1, Difficulty.Impossible);
        Assert.Equal(1f, Strength);
        At(140f);
        Assert.Equal(1.4f, Strength, 3);
    }

    [Fact]
    public void EX8OpensWithTheTestersDLCAndOnItsSecondDayKillsTheEnemiesChargesTurnsTheClockBackAndEndsInTheSunsLastKill()
    {
        // The test client owns DLC id 0. A new SteamManager is made so it reads that, and in
        // finally both are reset so later tests run without the DLC.
        SteamAPI.testClientDlcs = new uint[] { 0 };
        new GameObject("SteamManager").AddComponent<SteamManager>();
        try
        {
            StartGame();
            // Level 7-8 is cleared and 20 medals are set before the menu is walked to EX-8.
            GameDataManager.Instance.ClearLevel("Level 7-8", 0, Difficulty.Normal);
            GameDataManager.Instance.medalCount = 20;
            TestGame.Play("click StartButton", "wait 2", "click ChapterButtonEX", "click LevelButtonEX-8/ButtonPanel", "wait 1", "click StartGameButton", "wait 3", "click PrepareStartButton");
        }
        finally
        {
            SteamAPI.testClientDlcs = null;
            new GameObject("SteamManager").AddComponent<SteamManager>();
        }
        StageEX_8Controller stage = Object.FindObjectOfType<StageEX_8Controller>();
        LevelBuffManager.Instance.noDamageSunTower = true;
        Enemy enemy = Enemy();
        NextDay();
        Engine.Run(1.9f);
        Assert.NotEqual(EnemyState.Death, enemy.EnemyState);
        Engine.Run(1.5f);
        Assert.Equal(EnemyState.Death, enemy.EnemyState);

        At(34f);
        Assert.True(Music("BeyondTheSun"));
        At(179.95f);
        Assert.False(stage.chargeA.isPlaying);
        At(180f);
        Assert.True(stage.chargeA.isPlaying);
        At(200f);
        Assert.True(stage.chargeB.isPlaying);
        At(219.95f);
        Assert.Equal(LevelState.Fight, LevelStateManager.Instance.CurrentLevelState);
        At(220f);
        // At 220 s the clock is turned back to 20 s and the level is won and recorded as cleared.
        Assert.Equal(20f, Clock.CurrentSecond, 1);
        Assert.Equal(LevelState.Win, LevelStateManager.Instance.CurrentLevelState);
        Assert.True(GameDataManager.Instance.IsLevelCleared("Level EX-8"));
        Assert.True(Shows("Beyond the sun, the dark"));
    }

    [Fact]
    public void SC10SetsEachDaysTowersBoundsSpawnersEnemiesAndWeatherAtItsDawnBehindAFadeAndKillsAllOnDay5()
    {
        Play("LevelSC-10", 0);
        MapDataManager map = MapDataManager.Instance;
        // The suns start at level 4 with ArrowTower and Wall as towers, set bounds, and only
        // EnemySpawnpoint2.
        Assert.Equal(4, Sun.Level);
        Assert.All(Object.FindObjectsOfType<MiniSunTower>(), t => Assert.Equal(4, t.Level));
        Assert.Equal(new[] { "ArrowTower", "Wall" }, GameDataManager.Instance.CurrentTowerList.Select(t => t.name));
        Assert.Equal((3, 3, 10, -3), (map.LeftBound, map.UpBound, map.RightBound, map.DownBound));
        Assert.Equal(new[] { "EnemySpawnpoint2" }, LevelSpawnManager.Instance.EnemySpawnpointList.Select(s => s.name));

        NextDay();
        // Half a second into the new day time is stopped (timeScale 0) and the bounds are
        // unchanged. By 3.5 s time runs again, LeftBound is −1 and the camera has moved.
        Engine.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(3, map.LeftBound);
        Engine.Run(3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(-1, map.LeftBound);
        Assert.Equal(new Vector3(0.5f, 0.5f, -10), Camera.main.transform.position);
        Assert.Equal(new[] { "NormalCircal", "NormalSquare" }, LevelSpawnManager.Instance.EnemySpawnList.Select(e => e.name));

        // Days 2 to 4 each get 3.5 s for the change behind the fade to finish.
        for (int day = 2; day < 5; day++)
        {
            NextDay();
            Engine.Run(3.5f);
        }
        LevelBuffManager.Instance.noDamageSunTower = true;   // the suns' own dawn kill is not the stage's
        Enemy enemy = Enemy();
        NextDay();
        Engine.Run(3.1f);
        Assert.NotEqual(EnemyState.Death, enemy.EnemyState);   // the sweep goes outward once time runs again
        Engine.Run(1f);
        Assert.Equal(EnemyState.Death, enemy.EnemyState);
        // By day 5's end the bounds, towers, wave strength and Snowy weather are the stage's final
        // ones.
        Assert.Equal((-10, 6, 10, -6), (map.LeftBound, map.UpBound, map.RightBound, map.DownBound));
        Assert.Equal(new[] { "ArrowTower", "Wall", "Cannon" }, GameDataManager.Instance.CurrentTowerList.Select(t => t.name));
        Assert.Equal(20f, LevelSpawnManager.Instance.SpawnStrengthPerWave);
        Assert.Equal(new[] { BuffType.Snowy }, LevelBuffEventManager.Instance.CurrentBuffList);

        // The two days after that switch the weather to Windy and then clear it.
        NextDay();
        Engine.Step();
        Assert.Equal(new[] { BuffType.Windy }, LevelBuffEventManager.Instance.CurrentBuffList);
        NextDay();
        Engine.Step();
        Assert.Empty(LevelBuffEventManager.Instance.CurrentBuffList);
    }
}
