/*
 * Hides itself on Start when ModManager's mod count is zero and otherwise stays active; clicking
 * it opens the mod panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModButton : MonoBehaviour
{
    void Start()
    {
        if(Singleton<ModManager>.Instance.modCount == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

    }

    public void OpenModPanel()
    {
        ModPanelController.Instance.OpenPanel();
    }
}
