/*
 * Runs the in-level menu, which the closeKey key name toggles only during the Fight state. Opening
 * blocks keyboard input and, when autoPause is on and the level is not in Preparation, selects
 * time scale button 0; closing undoes both with the normal speed index. Restart and exit first
 * show a confirmation through SelectPanelController with a localized prompt. Their Yes callbacks
 * close the menu and then unload the level, differing only in the last argument.
 */
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class LevelMenuController : Singleton<LevelMenuController>
{
    public string closeKey = "Escape";
    /// <summary>
    /// Cleared by DisableAutoPause so the menu leaves the time scale alone; it is checked
    /// separately on open and on close.
    /// </summary>
    bool autoPause = true;
    bool menuExsit = false;
    public string restartDescribeKey;
    public string exitDescribeKey;

    public void OnEnable()
    {
        KeyBoardEventHander.KeyPressedEvent += OnKeyPressedEvent;
    }
    public void OnDisable()
    {
        KeyBoardEventHander.KeyPressedEvent -= OnKeyPressedEvent;
    }
    public void OnKeyPressedEvent(string keyName)
    {
        // In any state other than Fight the key does nothing, so the menu can't be toggled by key
        // then.
        if (keyName == closeKey)
        {
            if (LevelStateManager.Instance.CurrentLevelState == LevelState.Fight)
            {
                if (menuExsit) ClosePanel();
                else OpenPanel();
            }
        }
    }
    public void OpenPanel()
    {
        KeyBoardManager.Instance.IgnoreInput = true;
        if (LevelStateManager.Instance.CurrentLevelState != LevelState.Preparation && autoPause)
        {
            UIManager.Instance.timeScaleController.OnClickButton(0);
        }
        GetComponent<FadePanel>().OpenPanel();
        menuExsit = true;
    }
    public void ClosePanel()
    {
        KeyBoardManager.Instance.IgnoreInput = false;
        if (LevelStateManager.Instance.CurrentLevelState != LevelState.Preparation && autoPause)
        {
            UIManager.Instance.timeScaleController.OnClickButton(UIManager.Instance.timeScaleController.indexOfNormal);
        }
        GetComponent<FadePanel>().ClosePanel();
        menuExsit = false;
    }
    public void ClickOpinionButton()
    {
        OpinionPanelController.Instance.OpenPanel();
    }
    public void ClickRestartButton()
    {
        // Casting the key to LocalizedString and back to string yields the translated prompt; Yes
        // restarts and No does nothing.
        SelectPanelController.Instance.InitPanel((string)(LocalizedString)restartDescribeKey, ClickRestartButtonYes, ClickRestartButtonNo);
    }
    public void ClickRestartButtonYes()
    {

        ClosePanel();
        // Same call as the exit path except that the third argument is true.
        GameManager.Instance.UnloadLevel(false, true, true);
    }
    /// <summary>
    /// Empty handlers give the confirmation panel a callback for both choices.
    /// </summary>
    public void ClickRestartButtonNo() { }
    public void ClickExitButton()
    {
        SelectPanelController.Instance.InitPanel((string)(LocalizedString)exitDescribeKey, ClickExitButtonYes, ClickExitButtonNo);
    }
    public void ClickExitButtonYes()
    {
        ClosePanel();
        GameManager.Instance.UnloadLevel(false, true, false);
    }
    public void ClickExitButtonNo() { }
    public void DisableAutoPause()
    {
        autoPause = false;
    }
    public void EnableAutoPause()
    {
        autoPause = true;
    }
}
