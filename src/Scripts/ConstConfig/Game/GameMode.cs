/// <summary>
/// Game modes; Normal is the only one.
/// </summary>
public enum GameMode
{
    Normal
}
