/*
 * Drives the in-level clock. After the level starts, Update adds frame time to CurrentSecond.
 * CheckTimeState raises the Morning, Afternoon and Evening changes at the current DayData
 * boundaries, once per day because of the reached flags, and tints the screen for each. When a
 * day's TotalSecond runs out, the next day is announced. Stepping past the last day raises a final
 * Morning change and unloads the level. On the last day the rollover is first held back for up to
 * maxBoundsTime, with correctingFPS set while it waits.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTimeManager : Singleton<LevelTimeManager>
{
    /// <summary>
    /// GetScreenTower adds one time-of-day tone to the tones of any active weather.
    /// </summary>
    public Vector3 colorToneValueMorning;
    public Vector3 colorToneValueAfternoon;
    public Vector3 colorToneValueEvening;

    public Vector3 snowyColorTone;
    public Vector3 windyColorTone;
    public Vector3 stormColorTone;
    public Vector3 heatwaveColorTone;

    private bool levelStarted = false;
    [Header("时间相关")]
    List<DayData> dayData;

    float currentSecond;


    int currentDay;
    TimeState timeState = TimeState.None;
    /// <summary>
    /// Cleared at the start of each day so that each state can be raised again.
    /// </summary>
    bool morningReached;
    bool afternoonReached;
    bool eveningReached;
    /// <summary>
    /// correctFPSTime stays true until the last-day hold has finished; correctFPSDelayWinTime
    /// counts that hold down.
    /// </summary>
    bool correctFPSTime;
    float correctFPSDelayWinTime;

    bool correctingFPS;

    public int CurrentDay
    {
        get
        {
            return currentDay;
        }
        set
        {
            currentDay = value;
        }
    }
    public float CurrentSecond { get => currentSecond; set => currentSecond = value; }
    public TimeState TimeState { get => timeState; set => timeState = value; }

    void Update()
    {
        if (levelStarted)
        {
            TimeUpdate();
        }

    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData(levelData);
        // Taken from LevelDataManager rather than from the parameter; ResetData has just set it to
        // null.
        dayData = LevelDataManager.Instance.LevelData_SO.dayDataList;
    }

    public void OnLevelStartEvent(LevelData_SO levelData)
    {

        levelStarted = true;
        CurrentDay = 0;
        LevelEventHander.CallStartNewDayEvent(CurrentDay);
        CheckTimeState();
        // The 0.01 duration applies the morning tint almost at once when the level starts.
        ScreenVFXManager.Instance.SetTone(GetScreenTower(TimeState.Morning), 0.01f);
    }


    public void OnStartNewDayEvent(int day)
    {
        morningReached = afternoonReached = eveningReached = false;
    }

    public void OnLevelOverEvent(bool isVictory)
    {
        levelStarted = false;
        CurrentDay = 0;
        if (isVictory)
        {
            // Victory fades to the morning tone and defeat to the evening tone over 3 seconds,
            // both without weather tones.
            ScreenVFXManager.Instance.SetTone(GetScreenTower(TimeState.Morning, false), 3);
        }
        else
        {
            ScreenVFXManager.Instance.SetTone(GetScreenTower(TimeState.Evening, false), 3);
        }
    }
    public void ResetData(LevelData_SO levelData_SO)
    {
        levelStarted = false;
        CurrentSecond = CurrentDay = 0;
        timeState = TimeState.None;
        dayData = null;
        correctFPSTime = true;
        correctFPSDelayWinTime = levelData_SO.maxBoundsTime;
        correctingFPS = false;
        morningReached = afternoonReached = eveningReached = false;
    }

    public void TimeUpdate()
    {

        // Once the day counter has passed the last day, the clock stops advancing.
        if (CurrentDay >= LevelDataManager.Instance.LevelData_SO.dayDataList.Count)
        {
            return;
        }
        int totolSecond = LevelDataManager.Instance.LevelData_SO.dayDataList[CurrentDay].TotalSecond;
        CurrentSecond += Time.deltaTime;
        if (CurrentSecond >= totolSecond)
        {

            // Every day except the last rolls over at TotalSecond. The last day rolls over only
            // after the hold ends. Example: with 3 days, days 0 and 1 roll over on time, and day 2
            // waits up to maxBoundsTime before moving to 3.
            if (currentDay != LevelDataManager.Instance.LevelData_SO.dayDataList.Count - 1 || !correctFPSTime)
            {
                Debug.Log("Day:" + (CurrentDay + 1));
                LevelEventHander.CallStartNewDayEvent(++CurrentDay);
                CurrentSecond = 0;
                // On reaching the day count, the clock stops, sets Morning directly, raises the
                // update and state-change events for that day, and unloads. It returns before
                // CheckTimeState, which would read dayData at an index equal to the count.
                if (currentDay == LevelDataManager.Instance.LevelData_SO.dayDataList.Count)
                {
                    levelStarted = false;
                    timeState = TimeState.Morning;
                    morningReached = true;
                    LevelEventHander.CallTimeUpdateEvent(CurrentSecond);
                    LevelEventHander.CallTimeStateChangeEvent(currentDay, timeState);
                    GameManager.Instance.UnloadLevel(true,false,false);
                    return;
                }
            }

            else
            {

                correctingFPS = true;
                // During the hold, CurrentSecond keeps growing past TotalSecond, and since every
                // reached flag is set, no new state change is raised.
                correctFPSDelayWinTime -= Time.deltaTime;
                if (correctFPSDelayWinTime <= 0)
                {
                    correctFPSTime = false;
                    correctingFPS = false;
                }
            }
        }

        CheckTimeState();
    }


    public bool UsingDelayWin()
    {
        return correctingFPS;
    }

    /// <summary>
    /// With the hold cleared, the TimeUpdate call takes the rollover branch if the last day's time
    /// is already used up. It also adds one more frame of time.
    /// </summary>
    public void StopDelayWin()
    {
        correctFPSDelayWinTime = 0;
        correctFPSTime = false;
        TimeUpdate();
    }
    /// <summary>
    /// Morning starts at 0, Afternoon at MorningSecond and Evening at MorningSecond +
    /// AfternoonSecond. Example: 60 and 40 give the afternoon at 60 seconds and the evening at 100.
    /// If one frame crosses several boundaries, each is raised in order in a single call.
    /// </summary>
    public void CheckTimeState()
    {

        LevelEventHander.CallTimeUpdateEvent(CurrentSecond);


        DayData dayData = this.dayData[CurrentDay];
        if (CurrentSecond >= 0 && timeState != TimeState.Morning && !morningReached)
        {
            Debug.Log("Enter Morning");
            timeState = TimeState.Morning;
            morningReached = true;
            ScreenVFXManager.Instance.SetTone(GetScreenTower(timeState), 3f);
            LevelEventHander.CallTimeStateChangeEvent(currentDay, timeState);
        }

        if (CurrentSecond >= dayData.MorningSecond && timeState != TimeState.Afternoon && !afternoonReached)
        {
            Debug.Log("Enter Afternoon");
            timeState = TimeState.Afternoon;
            afternoonReached = true;
            ScreenVFXManager.Instance.SetTone(GetScreenTower(timeState), 3f);
            LevelEventHander.CallTimeStateChangeEvent(currentDay, timeState);
        }

        if (CurrentSecond >= dayData.MorningSecond + dayData.AfternoonSecond && timeState != TimeState.Evening && !eveningReached)
        {
            Debug.Log("Enter Evening");
            timeState = TimeState.Evening;
            eveningReached = true;

            // The evening tint leaves out the weather tones.
            ScreenVFXManager.Instance.SetTone(GetScreenTower(timeState, false), 3f);
            LevelEventHander.CallTimeStateChangeEvent(currentDay, timeState);
        }


    }

    /// <summary>
    /// The sum of the tone for timeState (zero for None) and, when useWeather is true, the tone of
    /// each of Snowy, Windy, Storm and Heatwave found in CurrentBuffList. Example: an afternoon
    /// with Snowy and Storm gives afternoon + snowy + storm.
    /// </summary>
    public Vector3 GetScreenTower(TimeState timeState, bool useWeather = true)
    {
        Vector3 colorTone = new Vector3(0f, 0f, 0f);
        if (timeState == TimeState.Morning)
        {
            colorTone += colorToneValueMorning;
        }
        if (timeState == TimeState.Afternoon)
        {
            colorTone += colorToneValueAfternoon;
        }
        if (timeState == TimeState.Evening)
        {
            colorTone += colorToneValueEvening;
        }

        if (LevelBuffEventManager.Instance.CurrentBuffList.Contains(BuffType.Snowy) & useWeather)
        {
            colorTone += snowyColorTone;
        }

        if (LevelBuffEventManager.Instance.CurrentBuffList.Contains(BuffType.Windy) & useWeather)
        {
            colorTone += windyColorTone;
        }

        if (LevelBuffEventManager.Instance.CurrentBuffList.Contains(BuffType.Storm) & useWeather)
        {
            colorTone += stormColorTone;
        }
        if (LevelBuffEventManager.Instance.CurrentBuffList.Contains(BuffType.Heatwave) & useWeather)
        {
            colorTone += heatwaveColorTone;
        }
        return colorTone;
    }


}
