/*
 * Walks a first start from the main menu to level 1-1's preparation through Player.Run, with print
 * output captured in a StringWriter. The checks cover the info panel's title, that the data path
 * used has the test folder's length, the preparation state and that the scene holds exactly one
 * sun tower.
 */
using System;
using System.IO;
using Xunit;
using static TestGame;

public class StartTests
{
    [Fact]
    public void MainMenuLeadsThroughTheMapToTheFirstLevel()
    {
        // null leaves no difficulty, so the map's DifficultyNormal button must be clicked.
        string dataDir = StartGame(null);
        var output = new StringWriter();
        Player.Run(new StringReader(string.Join("\n",
            "click StartButton", "wait 2", "click DifficultyNormal", "click LevelButton1-1/ButtonPanel", "wait 1", "print LevelInfoPanel.panelTitle.text",
            "click StartGameButton", "wait 3", "print Application.persistentDataPath.Length")), output);

        Assert.Contains("LevelInfoPanel.panelTitle.text = Level 1-1", output.ToString());
        Assert.Contains("Application.persistentDataPath.Length = " + dataDir.Length, output.ToString());
        Assert.Equal(LevelState.Preparation, LevelStateManager.Instance.CurrentLevelState);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SunTower>());
    }
}
