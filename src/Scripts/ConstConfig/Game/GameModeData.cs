/*
 * Serializable entry linking a GameMode to its name, description and mission text keys.
 */
using System;

[Serializable]
public class GameModeData
{
    public GameMode gameMode;
    public string nameKey;
    public string describeKey;
    public string missionKey;
}
