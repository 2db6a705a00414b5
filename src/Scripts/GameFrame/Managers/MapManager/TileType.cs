/// <summary>
/// Kinds of map tile; each tower's data lists some of them in tilemapType.
/// </summary>
public enum TileType
{
    None,
    Ground,
    BrokenGround,
    Hill,
    Sea,
    Gold,
    Crystal,
    Spawner
}
