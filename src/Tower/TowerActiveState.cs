/// <summary>
/// States of a tower: searching for a target, attacking, cooling down, dead.
/// </summary>
public enum TowerActiveState
{
    SearchTarget,
    Attack,
    Cooldown,
    Death
}
