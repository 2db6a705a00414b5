/// <summary>
/// Three repack kinds for a tower; None comes first, so it is the default value.
/// </summary>
public enum TowerRepackType
{
    None,
    Repack1,
    Repack2
}
