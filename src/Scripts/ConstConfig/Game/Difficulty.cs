/// <summary>
/// Difficulty of a level; GameManager reads this difficulty's coin rate when a level is cleared.
/// </summary>
public enum Difficulty
{
    Normal,
    Hard,
    Expert,
    Impossible,
    None
}
