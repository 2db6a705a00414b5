/*
 * Opens the assigned panel once when the game is the demo build and Level 2-8 is cleared;
 * GameManager.OpenDemoVersionPanel is set right after opening, so later Start calls skip it.
 */
using UnityEngine;

public class TestPanel : MonoBehaviour
{
    public FadePanel fadePanel;

    void Start()
    {
        if(GameDataManager.Instance.IsLevelCleared("Level 2-8")
            &&GameManager.Instance.DemoVersion
            &&!GameManager.Instance.OpenDemoVersionPanel)
        {
            fadePanel.OpenPanel();
            GameManager.Instance.OpenDemoVersionPanel = true;
        }
    }
}
