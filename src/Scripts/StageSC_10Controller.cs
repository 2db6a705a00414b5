/*
 * Drives an eight-day level. Update starts TurnToDay once for each day index 0 to 7 as the level
 * time reaches it. TurnToDay applies that day's SCDayData entry: it moves the four map borders,
 * replaces spawn points and enemy types, and optionally swaps the buildable towers, resets weather
 * buffs, resets spawn strength, and revives all towers while sweeping enemies outward from this
 * object. With useFade set, these changes happen behind a black fade, and normal speed is restored
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSC_10Controller : MonoBehaviour
{

    [System.Serializable]
    public class SCDayData
    {
        public bool useFade;
        public bool useMoveAnime;
        public bool killAll;
        public bool resetSpawnStrength;
        /// <summary>
        /// The four border deltas are cumulative totals from the level start, not per-day steps.
        /// TurnToDay moves each border by the difference from the previous day's value.
        /// </summary>
        public int leftBorderDelta;
        public int upBorderDelta;
        public int rightBorderDelta;
        public int downBorderDelta;
        public bool setTower;
        public List<GameObject> dayTowerList;
        public bool setWeather;
        public List<LevelBuffSetData> levelBuffSetDataList;
        public List<EnemySpawnpoint> spawnPointList;
        public List<GameObject> spawnEnemyList;
    }

    public SunTower sunTower;
    public List<MiniSunTower> miniSunTowerList;
    /// <summary>
    /// Indexed by day number, so it needs an entry for every day reached, up to eight.
    /// </summary>
    public List<SCDayData> days = new List<SCDayData>();
    private bool[] dayFlage1 = new bool[8];

    public void Update()
    {
        for(int i =0;i < 8; i++)
        {
            if (!dayFlage1[i] && Singleton<LevelTimeManager>.Instance.CurrentDay == i)
            {
                dayFlage1[i] = true;
                StartCoroutine(TurnToDay(i));
            }
        }
    }

    public IEnumerator TurnToDay(int day)
		{
        // Day 0 can fire on the first Update, so this waits frame by frame until the managers
        // report they are ready.
        while (!Singleton<GameManager>.Instance.IsManagerInited)
        {
            yield return null;
        }
        if (day == 0)
        {
            // Day 0 only: the first three upgrades in each tower's list are applied, so every
            // upgrade list needs at least three entries.
            sunTower.TowerUpgrade(sunTower.UpgradeList_SO.upgradeList[0], true);
            sunTower.TowerUpgrade(sunTower.UpgradeList_SO.upgradeList[1], true);
            sunTower.TowerUpgrade(sunTower.UpgradeList_SO.upgradeList[2], true);
            foreach (var tower in miniSunTowerList)
            {
                tower.TowerUpgrade(tower.UpgradeList_SO.upgradeList[0], true);
                tower.TowerUpgrade(tower.UpgradeList_SO.upgradeList[1], true);
                tower.TowerUpgrade(tower.UpgradeList_SO.upgradeList[2], true);
            }
        }

        if (days[day].useFade)
        {
            Singleton<UIManager>.Instance.timeScaleController.OnClickButton(0);
            Singleton<ScreenVFXManager>.Instance.FadeIn(Color.black, 1);
            // A realtime wait, so the fade keeps its timing after the time-scale button above
            // changes game speed.
            yield return new WaitForSecondsRealtime(1f);
        }
				
				// Example: left deltas of 0, 3 and 5 on days 0 to 2 move the left border by 0,
				// then 3, then 2. Day 0 has no previous entry and moves by its full value.
				Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Left, days[day].leftBorderDelta - ((day - 1) < 0 ? 0 : days[day - 1].leftBorderDelta), days[day].useMoveAnime);
				Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Up, days[day].upBorderDelta - ((day - 1) < 0 ? 0 : days[day - 1].upBorderDelta), days[day].useMoveAnime);
				Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Right, days[day].rightBorderDelta - ((day - 1) < 0 ? 0 : days[day - 1].rightBorderDelta), days[day].useMoveAnime);
				Singleton<MapDataManager>.Instance.MoveBounder(BounderDir.Down, days[day].downBorderDelta - ((day - 1) < 0 ? 0 : days[day - 1].downBorderDelta), days[day].useMoveAnime);
				
				// Each list is cleared and then refilled, so a day with empty lists leaves no
				// spawn points or no enemy types.
				Singleton<LevelSpawnManager>.Instance.EnemySpawnpointList.Clear();
				foreach (var item in days[day].spawnPointList)
				{
				    Singleton<LevelSpawnManager>.Instance.EnemySpawnpointList.Add(item);
				}
        Singleton<LevelSpawnManager>.Instance.EnemySpawnList.Clear();
				foreach (var item in days[day].spawnEnemyList)
				{
				    Singleton<LevelSpawnManager>.Instance.EnemySpawnList.Add(item);
				}
				if(days[day].setTower)
				{
				    Singleton<GameDataManager>.Instance.CurrentTowerList = days[day].dayTowerList;
				    LevelEventHander.CallRefreshBuildButtonEvent();
				}
				if(days[day].setWeather)
				{
				    Singleton<LevelBuffEventManager>.Instance.ClearAllBuff();
				    foreach (var item in days[day].levelBuffSetDataList)
				    {
				        Singleton<LevelBuffEventManager>.Instance.AddNewBuff(item.weather, item.param);
				    }
				}
				if (day == 5)
				{
				    Singleton<UIManager>.Instance.preparePanelController.MoveInSelectButton();
				}

				if(days[day].resetSpawnStrength)
				{
				    // The per-wave strength is set to 20 outright, not scaled.
				    Singleton<LevelSpawnManager>.Instance.SpawnStrengthPerWave = 20;
				}
				if(days[day].killAll)
				{
				    StartCoroutine(ReviveTowers());
				    // The sweep's flag is true only on day 5.
				    StartCoroutine(KillAll(day == 5));
				}
        if (day == 1)
        {
            // Days 1 to 4 centre the camera on mini towers 0 to 3, so the list needs at least four
            // entries. The z offset of -10 keeps the camera in front of the 2D scene.
            Camera.main.transform.position = miniSunTowerList[0].transform.position + new Vector3(0, 0, -10);
        }
        if (day == 2)
        {
            Camera.main.transform.position = miniSunTowerList[1].transform.position + new Vector3(0, 0, -10);
        }
        if (day == 3)
        {
            Camera.main.transform.position = miniSunTowerList[2].transform.position + new Vector3(0, 0, -10);
        }
        if (day == 4)
        {
            Camera.main.transform.position = miniSunTowerList[3].transform.position + new Vector3(0, 0, -10);
        }
        // Normal speed returns only after the fade back in, so the border moves and camera jumps
        // above happen while the screen is black.
        if (days[day].useFade)
        {
            yield return new WaitForSecondsRealtime(1f);
            Singleton<ScreenVFXManager>.Instance.FadeOut(1);
            yield return new WaitForSecondsRealtime(1f);
            Singleton<UIManager>.Instance.timeScaleController.OnClickButton(Singleton<UIManager>.Instance.timeScaleController.indexOfNormal);
        }

    }
    public IEnumerator ReviveTowers()
    {
        foreach (var item in FindObjectsOfType<Tower>())
        {
            // Skips towers destroyed since FindObjectsOfType ran. All revives happen in the same
            // frame, before the single yield.
            if (item == null)
                continue;
            item.ReviveTower();
        }
        yield return null;
    }

    public IEnumerator KillAll(bool useVfx)
    {
        // Same outward ring sweep as the stage controllers, but at 0.05 s per ring. For example, a
        // 30×40 map takes 55 rings in about 2.75 s.
        int max_value = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
        for (int i = 1; i <= max_value; i++)
        {
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, i, sunTower.TowerData.attackLayer);
            foreach (var item in collider2Ds)
            {
                item.GetComponent<Enemy>().KillSelf(useVfx);
            }
            yield return new WaitForSeconds(0.05f);
        }
    }
}
