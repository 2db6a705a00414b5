/*
 * On click, grants every listed tower, marks each listed level cleared for indices 0 and 1 on
 * Impossible, and runs OnItemGet for each listed item. It then adds 99999 coins and 999 stars and
 * saves.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetThings : MonoBehaviour
{
    public List<GameObject> giveTowerList;
    public List<Items> giveItemList;
    public List<string> clearLevelList;

    public void OnClick()
    {
        foreach (var tower in giveTowerList)
        {
            Singleton<GameDataManager>.Instance.GetNewTower(tower, false);
        }

        foreach (var level in clearLevelList)
        {
            Singleton<GameDataManager>.Instance.ClearLevel(level, 0, Difficulty.Impossible);
        }

        foreach (var level in clearLevelList)
        {
            Singleton<GameDataManager>.Instance.ClearLevel(level, 1, Difficulty.Impossible);
        }

        foreach (var item in giveItemList)
        {
            Singleton<ConstManager>.Instance.playerItemConstConfig.GetItemInfo(item).OnItemGet();
        }

        Singleton<GameDataManager>.Instance.AddCoin(99999, true);
        Singleton<GameDataManager>.Instance.AddStar(999, true);
        // Saving comes after all the grants, so the saved data includes them.
        Singleton<GameDataManager>.Instance.Save();
    }
}
