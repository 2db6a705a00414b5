/// <summary>
/// Phases of a level: none, preparation, fight, then win or lose.
/// </summary>
public enum LevelState
{
    None,
    Preparation,
    Fight,
    Win,
    Lose
}
