/*
 * Serializable record of one achievement; its display name and description come from localization
 * keys built from its name, as "Achievement_" + name + "_Name".
 */
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class AchievementData
{
    public string name;
    public int difficultyLevel;
    public bool hideGetPanel;
    public bool hideBeforeGet;

    public string GetAchievementName()
    {
        return (LocalizedString)("Achievement_" + name + "_Name");
    }

    public string GetAchievementDescribe()
    {
        return (LocalizedString)("Achievement_" + name + "_Describe");
    }
}
