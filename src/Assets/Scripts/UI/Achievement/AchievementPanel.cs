/*
 * Rebuilds the achievement list each time it opens. Old entries are destroyed, then one
 * AchievementInfoButton is created under buttonParent for each achievement that AchievementManager
 * returns data for. Unearned achievements show "???" as the title, and also as the description
 * when their data sets hideBeforeGet. The icon is chosen from the difficulty level and whether the
 * achievement is earned.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementPanel : MonoBehaviour
{
    List<AchievementInfoButton> achievementInfoButtons = new List<AchievementInfoButton>();
    public GameObject achievementInfoButton;
    public Transform buttonParent;

    public void OpenPanel()
    {

        // 销毁所有的插槽
        for (int i = achievementInfoButtons.Count - 1; i >= 0; i--)
        {
            // Destroy only schedules removal, so the list is cleared explicitly before new entries
            // are added.
            Destroy(achievementInfoButtons[i].gameObject);
        }
        achievementInfoButtons.Clear();

        GetComponent<FadePanel>().OpenPanel();
        foreach (var item in AchievementManager.Instance.AchievementDatas)
        {
            if(AchievementManager.Instance.GetAchievementData(item.name)!=null)
            {
                AchievementInfoButton infoButton = Instantiate(achievementInfoButton, buttonParent).GetComponent<AchievementInfoButton>();
                infoButton.Init(AchievementManager.Instance.GetAchievementIcon(item.difficultyLevel,
                    GameDataManager.Instance.HasAchievement(item.name)), GameDataManager.Instance.HasAchievement(item.name) ? item.GetAchievementName() : "???",
                    !GameDataManager.Instance.HasAchievement(item.name) && 
                    AchievementManager.Instance.GetAchievementData(item.name).hideBeforeGet ? "???" : item.GetAchievementDescribe());
                achievementInfoButtons.Add(infoButton);
            }
        }
    }


    public void ResetInfos()
    {
        
    }
}
