using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeDatas_SO", menuName = "Tower/UpgradeDatas_SO")]
public class UpgradeDatas_SO : ScriptableObject
{
    /// <summary>
    /// Upgrade entries, stored as an asset created from the Tower menu.
    /// </summary>
    public List<UpgradeData> upgradeList = new List<UpgradeData>();
}
