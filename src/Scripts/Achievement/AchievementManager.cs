/*
 * Turns a finished level into achievement keys and passes each matching key to the game data
 * manager. It also looks up achievement display data and level icons. CheckClearLevelAchievement
 * runs every level test with no early exit. The first group needs challenge 0 at any difficulty,
 * and the second needs challenge 1 at Expert or Impossible. A level can appear in both groups, but
 * the two groups test different challengeId values, so one call awards at most one key. Display
 * data comes from the list on the assigned AchievementConfig asset, and icons come from two sprite
 * arrays indexed by level.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class AchievementManager : Singleton<AchievementManager>
{
    /// <summary>
    /// Assigned in the inspector. AchievementDatas reads and writes through it, so if it is
    /// unassigned both that property and GetAchievementData throw a NullReferenceException.
    /// </summary>
    public AchievementConfig achievementConfig;

    /// <summary>
    /// The setter replaces the list on the config asset itself, so any other holder of the same
    /// AchievementConfig sees the new list.
    /// </summary>
    public List<AchievementData> AchievementDatas { get => achievementConfig.achievementDatas;  set => achievementConfig.achievementDatas = value; }

    /// <summary>
    /// Both arrays are indexed by the level argument of GetAchievementIcon. Keep them the same
    /// length, or a level that one branch accepts makes the other branch throw
    /// IndexOutOfRangeException.
    /// </summary>
    public Sprite[] achievementLevelIconsClear;
    public Sprite[] achievementLevelIconsUnclear;

    /// <summary>
    /// buildTowers is only counted for the log line. The award depends on levelName, challengeId
    /// and difficulty alone. levelName must match the literals below exactly, including case and
    /// the space, so "level 1-4" awards nothing.
    /// </summary>
    public void CheckClearLevelAchievement(string levelName, int challengeId, Difficulty difficulty, List<string> buildTowers)
    {
        // A null buildTowers throws here, before any achievement test runs.
        Debug.Log("Build Tower Count:" + buildTowers.Count);

        // Challenge-0 group: difficulty is not checked, so these keys are awarded at every
        // difficulty. For example, "Level 1-4" with challengeId 0 awards "ClearStage1_4_C0".
        if (levelName == "Level 1-4")
        {
            if (challengeId == 0)
            {
                // Nothing here checks whether the key was already earned, so every qualifying
                // clear calls AddAchievement again.
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_4_C0");
            }
        }
        // Each key is written as a literal following ClearStage, the level code with '-' turned
        // into '_', then _C0. A new level needs both a name test and a hand-written key, because
        // nothing derives one from the other.
        if (levelName == "Level 1-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_8_C0");
            }
        }
        if (levelName == "Level 1-A")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_A_C0");
            }
        }
        if (levelName == "Level 1-B")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_B_C0");
            }
        }
        if (levelName == "Level 1-S")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_S_C0");
            }
        }
        if (levelName == "Level 2-4")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage2_4_C0");
            }
        }
        if (levelName == "Level 2-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage2_8_C0");
            }
        }
        if (levelName == "Level 2-A")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage2_A_C0");
            }
        }
        if (levelName == "Level 3-4")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage3_4_C0");
            }
        }
        if (levelName == "Level 3-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage3_8_C0");
            }
        }
        if (levelName == "Level 3-A")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage3_A_C0");
            }
        }
        if (levelName == "Level 4-4")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage4_4_C0");
            }
        }
        if (levelName == "Level 4-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage4_8_C0");
            }
        }
        if (levelName == "Level 4-A")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage4_A_C0");
            }
        }
        if (levelName == "Level 5-4")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage5_4_C0");
            }
        }
        if (levelName == "Level 5-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage5_8_C0");
            }
        }
        if (levelName == "Level 5-A")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage5_A_C0");
            }
        }
        // From 6-4 on, only codes ending in 4 or 8 appear in this group, plus EX-8. Other level
        // names on challenge 0 fall through every test and award nothing.
        if (levelName == "Level 6-4")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage6_4_C0");
            }
        }
        if (levelName == "Level 6-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage6_8_C0");
            }
        }
        if (levelName == "Level 7-4")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage7_4_C0");
            }
        }
        if (levelName == "Level 7-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStage7_8_C0");
            }
        }
        // The EX key follows the same pattern: "Level EX-8" gives "ClearStageEX_8_C0".
        if (levelName == "Level EX-8")
        {
            if (challengeId == 0)
            {
                Singleton<GameDataManager>.Instance.AddAchievement("ClearStageEX_8_C0");
            }
        }

        //Expert
        if (levelName == "Level 1-1")
        {
            // Expert group: only challengeId 1 qualifies. Challenge 0, or any other id, falls
            // through every test in this group.
            if (challengeId == 1)
            {
                // Both Expert and Impossible qualify, and any other Difficulty value earns
                // nothing. For example, "Level 1-1" on challenge 1 at Impossible awards the same
                // ClearStage1_1_C1_D2 key as at Expert.
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    // Keys in this group end in _C1_D2 after the same level-code pattern as the
                    // first group.
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_1_C1_D2");
                }
            }
        }
        if (levelName == "Level 1-5")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_5_C1_D2");
                }
            }
        }
        if (levelName == "Level 1-6")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage1_6_C1_D2");
                }
            }
        }
        // "Level 2-4" is also in the challenge-0 group. Since that group needs challengeId 0 and
        // this one needs 1, a single call awards only one of its two keys.
        if (levelName == "Level 2-4")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage2_4_C1_D2");
                }
            }
        }
        if (levelName == "Level 2-7")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage2_7_C1_D2");
                }
            }
        }
        if (levelName == "Level 2-8")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage2_8_C1_D2");
                }
            }
        }
        if (levelName == "Level 3-2")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage3_2_C1_D2");
                }
            }
        }
        if (levelName == "Level 3-6")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage3_6_C1_D2");
                }
            }
        }
        if (levelName == "Level 3-7")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage3_7_C1_D2");
                }
            }
        }
        if (levelName == "Level 4-2")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage4_2_C1_D2");
                }
            }
        }
        if (levelName == "Level 4-7")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage4_7_C1_D2");
                }
            }
        }
        // 4-8 shares this overlap with the first group, as do 2-8, 5-8, 6-8 and 7-8 below.
        if (levelName == "Level 4-8")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage4_8_C1_D2");
                }
            }
        }
        if (levelName == "Level 5-1")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage5_1_C1_D2");
                }
            }
        }
        if (levelName == "Level 5-6")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage5_6_C1_D2");
                }
            }
        }
        if (levelName == "Level 5-8")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage5_8_C1_D2");
                }
            }
        }
        if (levelName == "Level 6-3")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage6_3_C1_D2");
                }
            }
        }
        if (levelName == "Level 6-7")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage6_7_C1_D2");
                }
            }
        }
        if (levelName == "Level 6-8")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage6_8_C1_D2");
                }
            }
        }
        if (levelName == "Level 7-1")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage7_1_C1_D2");
                }
            }
        }
        if (levelName == "Level 7-6")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage7_6_C1_D2");
                }
            }
        }
        if (levelName == "Level 7-8")
        {
            if (challengeId == 1)
            {
                if (difficulty == Difficulty.Expert || difficulty == Difficulty.Impossible)
                {
                    Singleton<GameDataManager>.Instance.AddAchievement("ClearStage7_8_C1_D2");
                }
            }
        }
    }

    /// <summary>
    /// level is used as an array index with no bounds check, so it must be within the range of both
    /// arrays. clear only chooses which array is read.
    /// </summary>
    public Sprite GetAchievementIcon(int level, bool clear)
    {
        if (clear)
            return achievementLevelIconsClear[level];
        return achievementLevelIconsUnclear[level];
    }

    /// <summary>
    /// Returns the first entry whose name equals the argument by ordinal string comparison, or the
    /// default value when nothing matches. With duplicate names, later entries are never returned.
    /// </summary>
    public AchievementData GetAchievementData(string name)
    {
        // Find scans the list linearly, so each lookup costs time in proportion to the number of
        // achievements.
        return AchievementDatas.Find(x =>
        {
            return x.name == name;
        });

    }
}
