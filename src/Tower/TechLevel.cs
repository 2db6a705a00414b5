/// <summary>
/// Tech tiers, from None through Purple.
/// </summary>
public enum TechLevel
{
    None,
    White,
    Green,
    Blue,
    Purple
}
