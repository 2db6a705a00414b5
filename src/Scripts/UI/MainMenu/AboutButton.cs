/*
 * Button hook that opens the about panel through its controller.
 */
using UnityEngine;

public class AboutButton : MonoBehaviour
{
    public void OpenAboutPanel()
    {
        AboutPanelController.Instance.OpenPanel();
    }
}
