/*
 * Shows queued info popups one at a time. AddPanel enqueues the data and calls TryGetNext, which
 * dequeues only when no panel is showing. CreatePanel fills the image and texts, opens the
 * FadePanel and blocks keyboard input; outside Preparation it also selects time scale button 0.
 * ClosePanel starts the fade-out and a realtime wait, after which ClosePanelIE restores input and
 * the normal speed index, clears the flag and pulls the next queued entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class InfoPanelController : Singleton<InfoPanelController>
{

    public Image image;
    public TextMeshProUGUI titleTMP;
    public TextMeshProUGUI describeTMP;
    /// <summary>
    /// True from CreatePanel until the delayed close finishes, and TryGetNext checks it so a second
    /// panel never opens over the first.
    /// </summary>
    bool panelExsit = false;
    Queue<InfoPanelData> infoPanelDatas = new Queue<InfoPanelData>();
    public void AddPanel(InfoPanelData infoPanelData)
    {
        infoPanelDatas.Enqueue(infoPanelData);
        TryGetNext();
    }
    public void AddPanel(Sprite sprite, string title, string describe)
    {
        infoPanelDatas.Enqueue(new InfoPanelData(sprite, title, describe));
        TryGetNext();
    }
    public void CreatePanel(InfoPanelData infoPanelData)
    {
        image.sprite = infoPanelData.sprite;
        titleTMP.text = infoPanelData.title;
        describeTMP.text = infoPanelData.describe;
        GetComponent<FadePanel>().OpenPanel();
        panelExsit = true;
        KeyBoardManager.Instance.IgnoreInput = true;
        if (LevelStateManager.Instance.CurrentLevelState != LevelState.Preparation)
        {
            UIManager.Instance.timeScaleController.OnClickButton(0);
        }
    }

    public void ClosePanel()
    {
        GetComponent<FadePanel>().ClosePanel();
        // Waits for the longer of the two FadePanel durations plus 0.05; with FadePanel's defaults
        // that is max(0.2, 0.3) + 0.05 = 0.35, so the next panel opens only after this close tween
        // has ended.
        StartCoroutine(ClosePanelIE(
            Mathf.Max(GetComponent<FadePanel>().fadeDuration, GetComponent<FadePanel>().scaleDuration) + 0.05f));

    }
    public void TryGetNext()
    {
        if (panelExsit) return;

        if (infoPanelDatas.Count == 0) return;
        CreatePanel(infoPanelDatas.Dequeue());
    }
    public IEnumerator ClosePanelIE(float delay)
    {
        // Uses a realtime wait because the time scale was changed when the panel opened.
        yield return new WaitForSecondsRealtime(delay);
        KeyBoardManager.Instance.IgnoreInput = false;
        if (LevelStateManager.Instance.CurrentLevelState != LevelState.Preparation)
        {
            UIManager.Instance.timeScaleController.OnClickButton(UIManager.Instance.timeScaleController.indexOfNormal);
        }
        panelExsit = false;
        TryGetNext();
    }
}
/// <summary>
/// Holds one popup's sprite, title and description; the empty constructor allows instances without
/// arguments.
/// </summary>
[System.Serializable]
public class InfoPanelData
{
    public Sprite sprite;
    public string title;
    public string describe;

    public InfoPanelData()
    {

    }
    public InfoPanelData(Sprite sprite, string title, string describe)
    {
        this.sprite = sprite;
        this.title = title;
        this.describe = describe;
    }
}
