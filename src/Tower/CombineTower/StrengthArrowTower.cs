/// <summary>
/// Adds nothing to Tower; all behaviour comes from the base class.
/// </summary>
public class StrengthArrowTower : Tower
{
}
