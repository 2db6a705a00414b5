/*
 * Reacts to level events passed on by LevelManager: it plays audio cues, shows localized title
 * banners near the end of a level, switches background music and queues info panels at set day and
 * time points. ResetData then Init store the level data and a cleared flag when the level loads,
 * and OnTimeStateChangeEvent reads both, so it must only run after a load. Info panels appear only
 * if the level has not been cleared before. Panels set for the first morning are held back and
 * added by DelayCreate after five real-time seconds.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class LevelEventManager : Singleton<LevelEventManager>
{
    LevelData_SO levelData;
    /// <summary>
    /// Set from save data in Init; while true, OnTimeStateChangeEvent queues no info panels.
    /// </summary>
    bool cleared;
    /// <summary>
    /// Keys are cast to LocalizedString each time a banner is created.
    /// </summary>
    public string lastDayTextKey;
    public string lastNightTextKey;
    public string clearTextKey;

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
        Init(levelData);
    }
    public void OnLevelStartEvent(LevelData_SO levelData)
    {
        AudioManager.Instance.PlaySoundEffect(AudioType.ME, AudioManager.Instance.audioData.levelLoaded);
    }

    public void OnEndSelectTowerEvent()
    {
        AudioManager.Instance.PlaySoundEffect(AudioType.ME, AudioManager.Instance.audioData.levelStarted);
    }


    public void OnSpawnFirstEnemyEvent()
    {
    }

    public void OnStartNewDatEvent(int day)
    {
        // Example: with TotalDay 5, the banner shows when day 4, the last 0-based day, starts.
        // Levels of two days or fewer never show it.
        if (day == LevelDataManager.Instance.LevelData_SO.TotalDay - 1 && LevelDataManager.Instance.LevelData_SO.TotalDay > 2)
        {
            DamageNumberManager.Instance.CreateTitleText((LocalizedString)lastDayTextKey, 1f, 3, 1f);
            DamageNumberManager.Instance.CreateDescribeText("", 1f, 3, 1f);
        }

        // A day equal to TotalDay is one past the last 0-based day, which is what the time manager
        // announces when the final day runs out.
        if (day == LevelDataManager.Instance.LevelData_SO.TotalDay)
        {
            DamageNumberManager.Instance.CreateTitleText((LocalizedString)clearTextKey, 1f, 3, 1f);
            DamageNumberManager.Instance.CreateDescribeText("", 1f, 3, 1f);
        }
    }

    public void OnTimeStateChangeEvent(int day, TimeState timeState)
    {
        // The day one past the last gets a Morning change when the level ends, and none of the
        // music or panel work below applies to it.
        if (day == levelData.TotalDay)
        {
            return;
        }

        // Same rule as the last-day banner: shown on the evening of day TotalDay - 1, and only
        // when TotalDay is greater than 2.
        if (timeState == TimeState.Evening && day == LevelDataManager.Instance.LevelData_SO.TotalDay - 1 && LevelDataManager.Instance.LevelData_SO.TotalDay > 2)
        {
            DamageNumberManager.Instance.CreateTitleText((LocalizedString)lastNightTextKey, 1f, 3, 1f);
            DamageNumberManager.Instance.CreateDescribeText("", 1f, 3, 1f);
        }


        // Every matching entry is applied in list order. A null clip fades the loop out over 2
        // seconds, and any other clip fades in over the same time.
        foreach (var item in levelData.musicEventDataList)
        {
            if (item.pushDay == day && item.pushTime == timeState)
            {
                if (item.audioClip == null)
                {
                    AudioManager.Instance.FadeOutLoopMusic(AudioType.BGM, 2);
                }
                else
                {
                    AudioManager.Instance.FadeInLoopMusic(AudioType.BGM, item.audioClip, 2);
                }
            }
        }


        if (!cleared)
        {

            List<InfoPanelData> delayDatas = new List<InfoPanelData>();
            foreach (var item in levelData.infoEventDataList)
            {
                if (item.pushDay == day && item.pushTime == timeState)
                {
                    // An empty platform list lets the panel show on every platform.
                    if (item.runtimePlatforms.Count == 0 || item.runtimePlatforms.Contains(Application.platform))
                    {

                        InfoPanelData infoPanelData = new InfoPanelData();
                        infoPanelData.sprite = item.info.sprite;
                        infoPanelData.title = (LocalizedString)item.info.title;
                        infoPanelData.describe = ConstManager.Instance.MakeListInfoText((LocalizedString)item.info.describe);
                        // Panels for the very first morning go into delayDatas instead of showing
                        // at once.
                        if (day == 0 && timeState == TimeState.Morning)
                        {
                            delayDatas.Add(infoPanelData);
                        }
                        else
                        {
                            InfoPanelController.Instance.AddPanel(infoPanelData);
                        }

                    }
                }
            }


            // Started even when delayDatas is empty; the coroutine then only waits and adds
            // nothing.
            StartCoroutine(DelayCreate(delayDatas));
        }
    }


    public void AfterLevelInfo()
    {
        if (cleared)
        {

        }
    }

    /// <summary>
    /// Waits in real-time seconds, so the delay still passes when Time.timeScale is 0.
    /// </summary>
    public IEnumerator DelayCreate(List<InfoPanelData> delayDatas)
    {
        yield return new WaitForSecondsRealtime(5f);
        foreach (var item in delayDatas)
        {
            InfoPanelController.Instance.AddPanel(item);
        }
    }

    public void OnLevelOverEvent(bool isVictory)
    {

    }



    public void ResetData()
    {
        levelData = null;
        cleared = false;
    }
    public void Init(LevelData_SO levelData)
    {
        this.levelData = levelData;

        // The cleared flag comes from the level name text of GameManager's current level group,
        // not from the levelData passed in.
        cleared = GameDataManager.Instance.IsLevelCleared(GameManager.Instance.currentLevelDataGroup.levelNameText);
    }
}
