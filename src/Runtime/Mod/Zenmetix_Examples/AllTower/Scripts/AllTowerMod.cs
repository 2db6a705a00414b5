/*
 * An example mod that, when activated, passes each tower returned by GetAllTowers(true) on the
 * game constant config to GameDataManager.GetNewTower with false. It describes itself with fixed
 * text whatever the language, a fixed ID and a null icon.
 */
using UnityEngine;

public class AllTowerMod : ModBase
{
    public override string GetModNameID()
    {
        return "Zenmetix_AllTower";
    }
    public override string GetModNameText(string currentLanguage)
    {
        return "防御塔全解锁";
    }

    public override string GetModDescText(string currentLanguage)
    {
        return "解锁游戏的所有防御塔";
    }

    public override string GetModAuthorText()
    {
        return "By Zenmetix";
    }

    public override string GetModVersionText()
    {
        return "Ver 1.0.0";
    }

    public override Sprite GetModIcon()
    {
        return null;
    }

    protected override void OnSetActive()
    {
        foreach (var tower in Singleton<ConstManager>.Instance.gameConstConfig.GetAllTowers(true))
        {
            Singleton<GameDataManager>.Instance.GetNewTower(tower, false);
        }
    }
}
