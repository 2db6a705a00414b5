/*
 * Tests the level map and unlocking with the shipped level data: which buttons show as locked, the
 * lines between cleared levels, chapter switching, challenge selection, unlock conditions
 * including the demo and DLC flags, and achievements. Open checks a level group's unlock condition
 * directly. Button finds a level's select button by its shown name. Own turns on a GameManager DLC
 * flag by property name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class MapTests
{
    static bool Open(string level) => Resources.Load<LevelDataGroup_SO>("Levels/Level" + level).unlockCondition.CheckConditions();

    /// <summary>
    /// Single throws if no button, or more than one, has that name.
    /// </summary>
    static LevelSelectButton Button(string level) =>
        Object.FindObjectsOfType<LevelSelectButton>().Single(b => b.LevelDatas.levelNameText == "Level " + level);

    /// <summary>
    /// The property is looked up by name through reflection, so it must exist and have a setter.
    /// </summary>
    static void Own(string dlc) => typeof(GameManager).GetProperty(dlc).SetValue(GameManager.Instance, true);

    [Fact]
    public void ANewGameOpensOnChapterOneWhereALockedLevelTakesNoPressAndAClearedLevelOpensTheNextWithItsLine()
    {
        StartGame(null);
        Play("click StartButton", "wait 2");
        // 1-1 is open, and the locked 1-4 shows its outline. No lines are drawn yet, and chapter 2
        // has no button.
        Assert.False(Button("1-1").outline.activeSelf);
        Assert.True(Button("1-4").outline.activeSelf);
        Assert.Equal(0, Object.FindObjectOfType<MapUIManager>().lineParent.childCount);
        Assert.Null(GameObject.Find("ChapterButton2"));
        // Pressing the locked 1-4 and then start leaves the map open.
        Play("click LevelButton1-4/ButtonPanel", "click LevelButton1-4", "wait 1", "click StartGameButton", "wait 3");
        Assert.NotNull(Object.FindObjectOfType<MapUIManager>());

        GameDataManager.Instance.ClearLevel("Level 1-1", 0, Difficulty.Normal);
        GameDataManager.Instance.ClearLevel("Level 1-8", 0, Difficulty.Normal);
        Play("click BackToMenuButton", "wait 2", "click StartButton", "wait 2");
        Assert.False(Button("1-4").outline.activeSelf);
        Assert.True(Button("1-5").outline.activeSelf);
        // Clearing 1-1 and 1-8 opens 1-4, leaves 1-5 locked and draws one line.
        Assert.Equal(1, Object.FindObjectOfType<MapUIManager>().lineParent.childCount);

        Play("click ChapterButton2", "wait 1");
        Assert.False(Button("2-4").outline.activeSelf);
        // After a chapter switch, only that chapter's buttons remain.
        Assert.DoesNotContain(Object.FindObjectsOfType<LevelSelectButton>(), b => b.LevelDatas.levelChapterNameText == "1");
        Play("click ChapterButton1", "wait 1");
        Assert.False(Button("1-4").outline.activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<LevelSelectButton>(), b => b.LevelDatas.levelChapterNameText == "2");

        // A challenge whose condition is unmet has no button; the later one is selected through its own button.
        Resources.Load<LevelData_SO>("Levels/Level4-8_1").condition.minMedal = 999;
        GameDataManager.Instance.ClearLevel("Level 4-8", 0, Difficulty.Normal);
        // #1 picks the second challenge button, and only that one shows its select line.
        Play("call MapUIManager.ClickLevelButtonEvent Levels/Level4-8", "wait 1", "click ChallengeSelectButton(Clone)#1");
        Assert.Equal(new[] { false, true }, Object.FindObjectsOfType<ChallengeSelectButton>().Select(b => b.selectLineImage.activeSelf));
    }

    [Fact]
    public void LevelsOpenByEarlierLevelsMedalsAndItemsAndStayBehindTheDemoAndTheirDLC()
    {
        StartGame(null);
        GameDataManager data = GameDataManager.Instance;
        Assert.True(Open("1-1"));
        Assert.False(Open("1-4"));
        data.ClearLevel("Level 1-1", 0, Difficulty.Normal);
        // 1-4 opens once 1-1 is cleared, and 1-B once a star is added.
        Assert.True(Open("1-4"));

        Assert.False(Open("1-B"));
        data.AddStar(1, false);
        Assert.True(Open("1-B"));

        data.ClearLevel("Level 1-4", 0, Difficulty.Normal);
        Assert.False(Open("1-S"));
        data.playerItems.Add(Items.CardSlot_7);
        // 1-S needs 1-4 cleared and the CardSlot_7 item.
        Assert.True(Open("1-S"));

        data.ClearLevel("Level 2-8", 0, Difficulty.Normal);
        Assert.True(Open("3-2"));
        GameManager.Instance.DemoVersion = true;
        // 3-2, open after 2-8, closes again in the demo version.
        Assert.False(Open("3-2"));
        GameManager.Instance.DemoVersion = false;

        data.ClearLevel("Level 5-8", 0, Difficulty.Normal);
        data.ClearLevel("Level 7-8", 0, Difficulty.Normal);
        data.medalCount = 20;
        Assert.False(Open("5-S"));
        Assert.False(Open("EX-8"));
        Own("SupporterDLC");
        Own("CeShiDLC");
        Assert.True(Open("5-S"));
        Assert.True(Open("EX-8"));
        data.medalCount = 19;
        // 5-S and EX-8 stay shut until both DLCs are owned. EX-8 also needs 20 medals, since 19 is
        // not enough.
        Assert.False(Open("EX-8"));
    }

    [Fact]
    public void EveryNamedLevelHasTheChallengesOfItsAchievementsAndOnlyExpertOrHigherGivesAChallengesOne()
    {
        StartGame(null);
        // Group files are those whose names hold no underscore, unlike the challenge files.
        List<LevelDataGroup_SO> levels = Directory.GetFiles(Path.Combine(Resources.Root, "Levels"), "Level*.json")
            .Select(Path.GetFileNameWithoutExtension).Where(n => !n.Contains('_'))
            .Select(n => Resources.Load<LevelDataGroup_SO>("Levels/" + n)).ToList();
        foreach (LevelDataGroup_SO level in levels)
        {
            for (int i = 0; i < level.levelDatas.Length; i++)
            {
                AchievementManager.Instance.CheckClearLevelAchievement(level.levelNameText, i, Difficulty.Hard, new List<string>());
            }
        }
        Assert.Equal(22, GameDataManager.Instance.playerAchievements.Count);
        // Clearing every challenge on Hard gives 22 achievements, none ending in _D2.
        Assert.DoesNotContain(GameDataManager.Instance.playerAchievements, a => a.EndsWith("_D2"));

        foreach (LevelDataGroup_SO level in levels.Where(l => l.levelDatas.Length > 1))
        {
            // Clearing challenge 1 of each level with several challenges on Impossible gives the
            // rest. Together the two passes give exactly the set of all achievement data.
            AchievementManager.Instance.CheckClearLevelAchievement(level.levelNameText, 1, Difficulty.Impossible, new List<string>());
        }
        Assert.Equal(AchievementManager.Instance.AchievementDatas.Select(a => a.name).OrderBy(a => a),
            GameDataManager.Instance.playerAchievements.OrderBy(a => a));
    }

    [Fact]
    public void AChallengeWonOnExpertGivesItsAchievementThatThePanelShowsAfterTheNextStart()
    {
        StartGame(Difficulty.Expert);
        Fight("1-1", 1, "click BuildButton(Clone)", "mouse 0.5 1.5", "down 0", "up 0", "wait 130");
        // A 130 s win of challenge 1 on Expert gives ClearStage1_1_C1_D2.
        Assert.True(GameDataManager.Instance.HasAchievement("ClearStage1_1_C1_D2"));

        // After the restart the panel lists 43 achievements. Only this one has a real title, and
        // the others read ???.
        Program.Start();
        Play("click AchievementButton", "wait 1");
        List<string> titles = Object.FindObjectsOfType<AchievementInfoButton>().Select(b => b.title.text).ToList();
        Assert.Equal(43, titles.Count);
        Assert.Equal(new[] { "Expert of the first light" }, titles.Where(t => t != "???"));
    }
}
