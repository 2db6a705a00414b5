/*
 * Drives the time panel. OnLevelLoadedEvent stores the level data, resets the day to 0 and blanks
 * the three labels; after that, new-day and time-state events fill the day and period labels, and
 * time updates show the seconds left in the current day. The level must be loaded before new-day
 * or time updates arrive, because both read levelData. A looping special pulse can replace the
 * short scale pop, which is skipped while the pulse runs, and all tweens ignore Time.timeScale.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// 时间面板：显示天数、时段与当天剩余时间
/// </summary>
public class TimePanelController : MonoBehaviour
{
    [Header("相关物体组件")]
    public GameObject timePanel;
    public CanvasGroup infoCanvasGroup;
    public TextMeshProUGUI dayTMP;
    public TextMeshProUGUI timeStateTMP;
    public TextMeshProUGUI timeTMP;
    public string dayKey;
    public string morningKey;
    public string afternoonKey;
    public string eveningKey;

    private LevelData_SO levelData;
    private int currentDay;

    [Header("动画相关")]
    public RectTransform rectTransform;
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;
    public float fadeDuration;
    public Vector3 specialScaleDelta;
    public float specialDuration;
    private Vector3 startScale;
    private bool specialAnime;

    public void Awake()
    {
        startScale = rectTransform.localScale;
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        this.levelData = levelData;
        currentDay = 0;
        StopSpecialAnime();
        infoCanvasGroup.alpha = 1;
        dayTMP.text = timeStateTMP.text = timeTMP.text = string.Empty;
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {
        timePanel.SetActive(true);
        GetComponent<MovePanel>().MoveIn();
    }

    public void OnDisableUIEvent(bool isVictory)
    {
        StopSpecialAnime();
        GetComponent<MovePanel>().MoveOut();
    }

    /// <summary>
    /// 新的一天
    /// </summary>
    public void OnStartNewDayEvent(int day)
    {
        currentDay = day;
        // The day counts from 0, so day 0 of a 3-day level shows the day text with 1/3, and Min
        // holds any later index at 3/3.
        dayTMP.text = (string)(LocalizedString)dayKey + " " + Mathf.Min(day + 1, levelData.TotalDay) + "/" + levelData.TotalDay;
        ScaleAnime();
    }

    /// <summary>
    /// 时段改变
    /// </summary>
    public void OnTimeStateChangeEvent(int day, TimeState timeState)
    {
        if (timeState == TimeState.Morning)
            timeStateTMP.text = (string)(LocalizedString)morningKey;
        if (timeState == TimeState.Afternoon)
            timeStateTMP.text = (string)(LocalizedString)afternoonKey;
        if (timeState == TimeState.Evening)
            timeStateTMP.text = (string)(LocalizedString)eveningKey;
        ScaleAnime();
    }

    /// <summary>
    /// 显示当天剩余时间
    /// </summary>
    public void OnTimeUpdateEvent(float second)
    {
        // Once currentDay reaches TotalDay, the countdown stops updating and dayDataList is no
        // longer indexed.
        if (currentDay >= levelData.TotalDay)
            return;
        // The value is rounded up and kept at 0 or more: TotalSecond 90 at second 29.2 gives
        // ceil(60.8) = 61, shown as 1:01. Past the end of the day it stays at 0:00.
        int leftSecond = Mathf.Max(Mathf.CeilToInt(levelData.dayDataList[currentDay].TotalSecond - second), 0);
        timeTMP.text = leftSecond / 60 + ":" + (leftSecond % 60).ToString("00");
    }

    public void DisplayInfos()
    {
        infoCanvasGroup.DOKill();
        infoCanvasGroup.DOFade(1, fadeDuration).SetUpdate(true);
    }

    public void HideInfos()
    {
        infoCanvasGroup.DOKill();
        infoCanvasGroup.DOFade(0, fadeDuration).SetUpdate(true);
    }

    /// <summary>
    /// 特殊时刻的持续缩放动画
    /// </summary>
    public void StartSpecialAnime()
    {
        specialAnime = true;
        rectTransform.DOKill();
        rectTransform.localScale = startScale;
        // A loop count of -1 repeats forever, and Yoyo grows the panel to startScale +
        // specialScaleDelta and back. It lasts until StopSpecialAnime runs or another DOKill is
        // made on rectTransform.
        rectTransform.DOScale(startScale + specialScaleDelta, specialDuration).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    public void StopSpecialAnime()
    {
        specialAnime = false;
        rectTransform.DOKill();
        rectTransform.localScale = startScale;
    }

    public void ScaleAnime()
    {
        // Skipped during the special pulse, so the DOKill below cannot end it.
        if (specialAnime)
            return;
        rectTransform.localScale = startScale;
        rectTransform.DOKill();
        rectTransform.DOScale(rectTransform.localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
    }
}
