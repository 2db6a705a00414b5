/// <summary>
/// A wall tower that regains HealthRecover health once per second and replaces some incoming hits
/// with a fixed amount. Those hits deal a flat 5 damage, or none while the Repack1 level 4 upgrade
/// is active; OnUpgrade sets that upgrade and OnDegrade clears it.
/// </summary>
public class BullerProofWall : Tower
{
    private float timeCount = 1;
    private bool upgrade3B = false;
    protected override void Update()
    {
        // Carrying the remainder keeps regeneration at one tick per second on average.
        timeCount -= UnityEngine.Time.deltaTime;
        if (timeCount <= 0)
        {
            timeCount += 1;
            int healthRecover = (int)GetSpecialElementValue(SpecialElementType.HealthRecover);
            if (healthRecover != 0)
            {
                GainHp(healthRecover);
            }
        }
        base.Update();
    }
    public override void OnUpgrade(int level, TowerRepackType repack)
    {
        if(repack== TowerRepackType.Repack1 && level == 4)
        {
            upgrade3B = true;
        }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        if (repack == TowerRepackType.Repack1 && level == 4)
        {
            upgrade3B = false;
        }
    }
    public override void GainHp(int value, TowerDamageType damageType = TowerDamageType.Heal, Enemy enemy = null)
    {
        // && binds tighter than ||, so the negative-value check applies only to EnemyBullet.
        // EnemyExplose and Eletric calls are replaced whatever their value. For example, an
        // EnemyBullet hit of -80 becomes -5, or 0 with the upgrade.
        if (value < 0 && damageType==TowerDamageType.EnemyBullet || damageType == TowerDamageType.EnemyExplose||damageType==TowerDamageType.Eletric)
        {
            if (upgrade3B)
            {
                value = 0;
            }
            else 
            {
                value = -5;
            }
            
        }
        base.GainHp(value,damageType,enemy);

    }
}
