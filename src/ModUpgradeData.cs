/*
 * Builds an UpgradeData from mod-supplied values and stores the name and extra description as
 * literal text instead of localisation keys.
 */
using UnityEngine;

public class ModUpgradeData : UpgradeData
{
    public ModUpgradeData(string nameText, string extraDesc, int needTowerLevel, TowerRepackType needRepackType, Sprite iconImage, float goldCostRate, int crystalCost, TowerRepackType repackGet)
    {
        upgradeNameKey = nameText;
        upgradeExtraDescribeKey = extraDesc;
        this.needTowerLevel = needTowerLevel;
        this.needRepackType = needRepackType;
        this.iconImage = iconImage;
        // Gold cost is kept as a rate, and crystal cost as a flat amount in upgradeCostRock.
        upgradeCostRate = goldCostRate;
        upgradeCostRock = crystalCost;
        repackType = repackGet;
    }

    // 模组升级直接使用原文，不走本地化
    public override string GetNameText()
    {
        return upgradeNameKey;
    }

    public override string GetExtraDesc()
    {
        return upgradeExtraDescribeKey;
    }
}
