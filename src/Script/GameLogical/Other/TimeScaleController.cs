/*
 * Drives a row of time-speed buttons. The button that is not interactable marks the active speed.
 * OnClickButton is the single path that moves that mark, sets the game's time scale from the
 * matching entry in scales and plays a bounce on the chosen button. Level, tower-selection and UI
 * events switch clicking on or off through canClick and reset the speed to indexOfNormal. Tab
 * cycles through speeds, and the shortcut key toggles between index 0 and the previous speed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.EventSystems.EventTrigger;

public class TimeScaleController : MonoBehaviour
{
    [Header("相关物体组件")]
    public GameObject timePanel;
    public int indexOfNormal;
    public Button[] buttons;
    public Button menuButton;
    public float[] scales;
    public string shortcutKey;

    /// <summary>
    /// Gates keyboard input; while false, Update and OnKeyPressedEvent do nothing.
    /// </summary>
    private bool canClick;
    [Header("按钮相关")]
    public Vector3 buttonScaleDelta;
    public float buttonScaleDuration;
    public Ease buttonScaleEase;

    public float touchPlatformButtonSize = 84f;

    private Vector3 buttonStartScale = new Vector3(1, 1, 1);

    /// <summary>
    /// Index that was active before the latest OnClickButton call, used by the shortcut to return
    /// from index 0.
    /// </summary>
    private int lastIndex = -1;

    public void Awake()
    {
    }

    public void Update()
    {
        if (!canClick)
        {
            return;
        }

        // Tab cycles 1 → 2 → 3 → 1; when index 0 is active or no index is found, Tab does nothing.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            int currentIndex = -1;
            for (int i = 0; i < buttons.Length; i++)
            {
                if (!buttons[i].interactable)
                {
                    currentIndex = i;
                    break;
                }
            }

            if (currentIndex == 1)
            {
                OnClickButton(2);
            }

            if (currentIndex == 2)
            {
                OnClickButton(3);
            }

            if (currentIndex == 3)
            {
                OnClickButton(1);
            }
        }
    }

    public void Start()
    {
        if (Singleton<GameManager>.Instance.useDebugMode)
        {
            // In debug mode the last speed button is overridden so it sets the time scale to 10.
            scales[buttons.Length - 1] = 10f;
        }
    }

    public void OnKeyPressedEvent(string keyName)
    {
        if (!canClick)
        {
            return;
        }

        if (keyName == shortcutKey)
        {
            // Pressing the shortcut away from index 0 jumps to 0; pressing it again while on 0
            // restores lastIndex, which that OnClickButton(0) call recorded.
            if (GetCurrentIndex() != 0)
            {
                OnClickButton(0);
            }
            else
            {
                OnClickButton(lastIndex);
            }
        }
    }

    /// <summary>
    /// Returns the first non-interactable button, or -1 when all are interactable; after every
    /// button has been disabled it reports 0.
    /// </summary>
    public int GetCurrentIndex()
    {
        int currentIndex = -1;
        for (int i = 0; i < buttons.Length; i++)
        {
            if (!buttons[i].interactable)
            {
                currentIndex = i;
                break;
            }
        }

        return currentIndex;
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
    }

    public void OnStartSelectTowerEvent(bool first)
    {
        // Applies scales[0] before locking the buttons, so the time scale stays at that entry for
        // the whole selection.
        OnClickButton(0);
        canClick = false;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }
    }

    public void OnEndSelectTowerEvent()
    {
        canClick = true;
        OnClickButton(indexOfNormal);
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {
        menuButton.interactable = true;
        timePanel.SetActive(true);
    }

    public void OnDisableUIEvent(bool isVictory)
    {
        canClick = false;
        menuButton.interactable = false;
        OnClickButton(indexOfNormal);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }
    }

    public void ResetData()
    {
        canClick = true;
        lastIndex = indexOfNormal;
        OnClickButton(indexOfNormal);
    }

    public void OnClickButton(int index)
    {
        // Must be read before all buttons are re-enabled below, otherwise the previous speed would
        // be lost.
        lastIndex = GetCurrentIndex();
        foreach (var button in buttons)
        {
            button.interactable = true;
        }

        buttons[index].interactable = false;
        Singleton<LevelStateManager>.Instance.SetTimeScale(scales[index]);
        buttons[index].GetComponent<RectTransform>().localScale = buttonStartScale;
        // Kills any running tween after resetting to buttonStartScale so repeated clicks restart
        // the bounce from a clean scale.
        buttons[index].GetComponent<RectTransform>().DOKill();
        // From() animates from buttonStartScale + buttonScaleDelta back to buttonStartScale;
        // SetUpdate(true) runs it on unscaled time, independent of the time scale just set.
        buttons[index].GetComponent<RectTransform>().DOScale(buttons[index].GetComponent<RectTransform>().localScale + buttonScaleDelta, buttonScaleDuration).From().SetEase(buttonScaleEase).SetUpdate(true);
    }

    public void DisableSetScale()
    {
        canClick = false;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }
    }

    public void EnableSetScale()
    {
        canClick = true;
        OnClickButton(indexOfNormal);
    }
}
