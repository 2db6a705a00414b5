/*
 * A toggle for one chapter. It labels itself with the localized chapter word plus chapterNameText,
 * and hides its toggle while unlockCondition fails. If its chapter is the one last exited, Awake
 * turns the toggle on and marks it auto-selected. The next OnClick that finds it on then reports
 * the chapter with true instead of false.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChapterSelectButton : MonoBehaviour
{
    public string chapterTextKey="UI_Map_LevelInfoPanel_ChapterName";
    public Toggle button;
    public string chapterNameText;
    public UnlockCondition unlockCondition;   

    public TextMeshProUGUI textTMP;
    bool autoSelect = false;

    public void Awake()
    {
        textTMP.text = (string)(LocalizedString)chapterTextKey + " " + chapterNameText;
        Refresh();
        if(chapterNameText == GameDataManager.Instance.lastExitChapterPageNameText)
        {
            autoSelect = true;
            button.isOn = true;
        }
    }

    public void Refresh()
    {
        button.gameObject.SetActive(unlockCondition.CheckConditions());
    }

    public void OnClick()
    {
        if(button.isOn)
        {
            if(autoSelect)
            {
                autoSelect = false;
                MapEventHander.CallClickChapterButtonEvent(chapterNameText, true);
                return;
            }
            MapEventHander.CallClickChapterButtonEvent(chapterNameText,false);
        }
    }
}
