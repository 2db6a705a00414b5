/// <summary>
/// Causes of a health change to a tower, covering both damage and healing.
/// </summary>
public enum TowerDamageType
{
    SelfDamage,
    Eletric,
    Heal,
    ReviveHeal,
    StateHeal,
    StateDamage,
    EnemyBullet,
    EnemyBody,
    EnemyExplose
}
