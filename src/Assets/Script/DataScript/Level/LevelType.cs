/// <summary>
/// Kinds of level a level can be, one value per kind.
/// </summary>
public enum LevelType
{
    Compagin,
    Branch,
    Bouns
}
