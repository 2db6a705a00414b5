/// <summary>
/// Appends mod-made upgrades to the inherited upgradeList in call order.
/// </summary>
public class ModUpgradeDataGroup : UpgradeDatas_SO
{
    public void AddUpgrade(ModUpgradeData modUpgradeData)
    {
        upgradeList.Add(modUpgradeData);
    }
}
