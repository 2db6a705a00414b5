/// <summary>
/// Extra buffs a level can have; None is the only value.
/// </summary>
public enum ExtraLevelBuffs
{
    None
}
