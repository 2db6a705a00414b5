/// <summary>
/// Basic tower stats; TowerData_SO.GetNormalElementValueData maps each one to a field.
/// </summary>
public enum NormalElementType
{
    MaxHealth,
    AttackPower,
    AttackTime,
    AttackRange,
    ComboCount,
    ComboTime,
    BulletNumber,
    BulletSpeed,
    BulletIntervalAngle,
    PenetrationTimes,
    BounceTimes
}
