/// <summary>
/// Kinds of item a player can own; saves and item configs store these values.
/// </summary>
public enum Items
{
    CardSlot_7,
    CardSlot_8,
    CardSlot_9,
    CardSlot_10,
    CardSlot_11,
    CardSlot_12
}
