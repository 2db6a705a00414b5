/*
 * One item's settings: type, icon, name and description keys, cost and unlock condition. OnItemGet
 * grants the item through GameDataManager, adding it only when it is not yet owned. It then saves,
 * even when nothing was added.
 */
using UnityEngine;

/// <summary>
/// 道具配置
/// </summary>
[System.Serializable]
public class ItemDataConfig
{
    public Items itemType;
    public Sprite itemIcon;
    public string itemNameKey;
    public string itemDescribeKey;
    public int itemCost;
    public UnlockCondition unlockCondition;

    /// <summary>
    /// 玩家获得道具
    /// </summary>
    public void OnItemGet()
    {
        if (!Singleton<GameDataManager>.Instance.HasItems(itemType))
        {
            Singleton<GameDataManager>.Instance.playerItems.Add(itemType);
        }
        Singleton<GameDataManager>.Instance.Save();
    }
}
