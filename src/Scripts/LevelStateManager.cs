/*
 * Tracks the level's overall state. It is None after loading, Preparation when tower selection
 * starts, Fight when it ends, and Win or Lose at level over, each set by that event's handler.
 * IsFirstPrepare combines this state with the time manager's day counter.
 */
using UnityEngine;

public class LevelStateManager : Singleton<LevelStateManager>
{

    LevelState currentLevelState;
    public LevelState CurrentLevelState
    {
        get
        {
            return currentLevelState;
        }
        set
        {
            currentLevelState = value;
        }
    }

    void Update()
    {
    }



    public void OnStartSelectTowerEvent(bool first)
    {
        CurrentLevelState = LevelState.Preparation;
    }

    public void OnEndSelectTowerEvent()
    {
        CurrentLevelState = LevelState.Fight;
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
    }

    public void OnLevelStartEvent(LevelData_SO levelData)
    {
    }

    public void OnLevelOverEvent(bool isVictory)
    {

        if (isVictory)
        {
            CurrentLevelState = LevelState.Win;
        }
        else
        {
            CurrentLevelState = LevelState.Lose;
        }
        Debug.Log("IsVictory = " + isVictory);
    }

    public void ResetData()
    {
        CurrentLevelState = LevelState.None;

    }

    public void SetTimeScale(float timeScale)
    {
        // Sets the global scale, which affects every Time.deltaTime-driven update, including the
        // level clock and the wave countdown.
        Time.timeScale = timeScale;
    }

    public bool IsFirstPrepare()
    {
        // True only during tower selection on day 0.
        return CurrentLevelState == LevelState.Preparation && Singleton<LevelTimeManager>.Instance.CurrentDay == 0;
    }

}
