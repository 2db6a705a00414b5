using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModPanelController : Singleton<ModPanelController>
{
    public FadePanel fadePanel;
    public RectTransform modInfoButtonParent;
    public GameObject modInfoButtonPrefab;
    List<ModInfoButton> modInfoButtons = new List<ModInfoButton>();
    public void OpenPanel()
    {
        fadePanel.OpenPanel();
        for (int i = modInfoButtons.Count - 1; i >= 0; i--)
        {
            Destroy(modInfoButtons[i].gameObject);
        }
        modInfoButtons.Clear();
        foreach(var i in Singleton<ModManager>.Instance.ModList)
        {
            var t = Instantiate(modInfoButtonPrefab, modInfoButtonParent).GetComponent<ModInfoButton>();
            t.Init(i.GetModNameID(),i.GetModNameText(I2.Loc.LocalizationManager.CurrentLanguage), i.GetModDescText(I2.Loc.LocalizationManager.CurrentLanguage), i.GetModAuthorText(), i.GetModVersionText(), i.GetModIcon(), Singleton<ModManager>.Instance.CurSaveData.activeModList.Contains(i.GetModNameID()));
            modInfoButtons.Add(t);
        }
        
    }
    public void ClosePanel()
    {
        fadePanel.ClosePanel();
        if (Singleton<ModManager>.Instance.ModActiveListModified)
        {
            Debug.Log("Quit");
            Application.Quit();
        }
    }
}
