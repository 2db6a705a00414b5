/// <summary>
/// Ignores incoming electric damage by zeroing negative Eletric values before the base Tower
/// applies health changes.
/// </summary>
public class ArrowTowerEX : Tower
{
    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if(damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }

        base.GainHp(value, damageType, enemy);
    }
}
