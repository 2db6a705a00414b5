/*
 * Opens and closes the assigned FadePanel that holds the about screen.
 */
using UnityEngine;

public class AboutPanelController : Singleton<AboutPanelController> 
{
    public FadePanel fadePanel;
    public void OpenPanel()
    {
        fadePanel.OpenPanel();
    }
    public void ClosePanel()
    {
        fadePanel.ClosePanel();
    }
}
