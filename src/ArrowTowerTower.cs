/// <summary>
/// Adds nothing to Tower; all of its behaviour comes from the base class.
/// </summary>
public class ArrowTowerTower : Tower
{
}
