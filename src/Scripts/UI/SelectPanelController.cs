/*
 * Yes/no dialog. InitPanel sets the text, stores both callbacks and opens the FadePanel on the
 * same object. Each button closes the panel and then calls its callback if one is set. The
 * callbacks stay stored until the next InitPanel.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// 是/否确认面板
/// </summary>
public class SelectPanelController : Singleton<SelectPanelController>
{
    public TextMeshProUGUI describeTMP;

    Action yesAction;
    Action noAction;

    public void InitPanel(string text, Action yes, Action no)
    {
        describeTMP.text = text;
        yesAction = yes;
        noAction = no;
        GetComponent<FadePanel>().OpenPanel();
    }

    public void ClickYesButton()
    {
        GetComponent<FadePanel>().ClosePanel();
        // The panel closes before the callback runs, so a callback can reopen it with a new
        // InitPanel.
        yesAction?.Invoke();
    }

    public void ClickNoButton()
    {
        GetComponent<FadePanel>().ClosePanel();
        noAction?.Invoke();
    }
}
