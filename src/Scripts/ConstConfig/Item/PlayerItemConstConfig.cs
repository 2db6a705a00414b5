/*
 * Asset listing every item's config. GetItemInfo returns the first entry whose type matches, or
 * null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具配置
/// </summary>
[CreateAssetMenu(fileName = "PlayerItemConstConfig", menuName = "Game/PlayerItemConstConfig")]
public class PlayerItemConstConfig : ScriptableObject
{
    public List<ItemDataConfig> itemDataConfigs;

    /// <summary>
    /// 通过类型找到对应的道具配置
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    public ItemDataConfig GetItemInfo(Items items)
    {
        return itemDataConfigs.Find(x => x.itemType == items);
    }
}
