using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainMenuLeadsThroughTheMapToTheFirstLevel()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Program.Start();
        var output = new StringWriter();
        Player.Run(new StringReader(string.Join("\n",
            "click StartButton", "wait 2", "click DifficultyNormal", "click LevelButton1-1", "wait 1", "print LevelInfoPanel.panelTitle.text",
            "click StartGameButton", "wait 3")), output);

        Assert.Contains("LevelInfoPanel.panelTitle.text = Level 1-1", output.ToString());
        Assert.Equal(LevelState.Preparation, LevelStateManager.Instance.CurrentLevelState);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SunTower>());
    }
}
