/*
 * Rebuilds the mod list each time the panel opens. Old rows are destroyed, and one ModInfoButton
 * is created for each mod in ModManager, with texts in the current language and an active flag
 * read from the saved active list. Closing quits the application if ModManager reports that the
 * active list was modified.
 */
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
        // Clearing the old rows first stops repeated opens from stacking duplicate entries.
        for (int i = modInfoButtons.Count - 1; i >= 0; i--)
        {
            Destroy(modInfoButtons[i].gameObject);
        }
        modInfoButtons.Clear();
        foreach(var mod in Singleton<ModManager>.Instance.ModList)
        {
            var modInfoButton = Instantiate(modInfoButtonPrefab, modInfoButtonParent).GetComponent<ModInfoButton>();
            modInfoButton.Init(mod.GetModNameID(),mod.GetModNameText(I2.Loc.LocalizationManager.CurrentLanguage), mod.GetModDescText(I2.Loc.LocalizationManager.CurrentLanguage), mod.GetModAuthorText(), mod.GetModVersionText(), mod.GetModIcon(), Singleton<ModManager>.Instance.CurSaveData.activeModList.Contains(mod.GetModNameID()));
            modInfoButtons.Add(modInfoButton);
        }
        
    }
    public void ClosePanel()
    {
        fadePanel.ClosePanel();
        // Any change to the active list ends the application right after the close tween starts.
        if (Singleton<ModManager>.Instance.ModActiveListModified)
        {
            Debug.Log("Quit");
            Application.Quit();
        }
    }
}
