/*
 * Asset that holds the achievement list read by the achievement manager.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementConfig",menuName = "Game/AchievementConfig")]
public class AchievementConfig : ScriptableObject
{
    public List<AchievementData> achievementDatas;
}
