/// <summary>
/// What a level grants on its first clear of challenge 0: an item or a tower.
/// </summary>
public enum Rewards
{
    Item,
    Tower
}
