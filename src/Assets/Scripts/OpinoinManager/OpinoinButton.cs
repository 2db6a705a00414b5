/*
 * Passes a button press to the settings panel singleton's OpenPanel, which refreshes the controls
 * before showing the panel.
 */
using UnityEngine;

public class OpinoinButton : MonoBehaviour
{
    public void OpenPanel()
    {
        Singleton<OpinionPanelController>.Instance.OpenPanel();
    }
}
