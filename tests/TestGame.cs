using System;
using System.IO;
using System.Linq;

// What the tests share: a new game started from the program in a data folder of its own, and commands played as a
// command file plays them.
static class TestGame
{
    // A first start has no difficulty until the map's difficulty panel sets one; null leaves it so.
    public static string StartGame(Difficulty? difficulty = Difficulty.Normal, string dataDir = null)
    {
        // Without a folder given, each start gets a fresh temporary one, so no save from another
        // test is read.
        dataDir ??= Directory.CreateTempSubdirectory().FullName;
        // Set before Program.Start, so that start uses this folder.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Program.Start();
        if (difficulty != null) GameDataManager.Instance.LevelDifficulty = difficulty.Value;
        return dataDir;
    }

    /// <summary>
    /// One command per line, as a command file holds them; whatever the player writes is dropped.
    /// </summary>
    public static void Play(params string[] commands) => Player.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null);

    // A level's challenge loaded as the level info panel's start button does, the first tower offered picked and the
    // fight begun, then the commands.
    public static void Fight(string level, int challenge, params string[] commands) => Play(new[] {
        $"call GameManager.LoadLevel Levels/Level{level} {challenge} false", "wait 3",
        "click TowerSelectButton(Clone)", "wait 1", "click PrepareStartButton" }.Concat(commands).ToArray());
}
