/// <summary>
/// Special tower stats, kept as type and value pairs in TowerData_SO.specialValues.
/// </summary>
public enum SpecialElementType
{
    ExplotionRadio,
    HealthRecover,
    HealPower,
    MoneyProduction,
    MoneyProduceCooldown,
    RockProduction,
    RockProduceCooldown,
    ShrapnelNumber,
    BurnTime,
    FreezeTime
}
