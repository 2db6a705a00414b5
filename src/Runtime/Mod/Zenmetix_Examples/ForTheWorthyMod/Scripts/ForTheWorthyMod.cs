/*
 * An example mod whose activation sets GameManager.forTheWorthy to true and never resets it. It
 * returns fixed name, description, author and version strings whatever the language, and a null
 * icon.
 */
using UnityEngine;

public class ForTheWorthyMod : ModBase
{
    public override string GetModNameID()
    {
        return "Zenmetix_ForTheWorthy";
    }
    public override string GetModNameText(string currentLanguage)
    {
        return "传奇模式";
    }

    public override string GetModDescText(string currentLanguage)
    {
        return "传奇难度直接解锁，不再需要通过关卡";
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
        Singleton<GameManager>.Instance.forTheWorthy = true;
    }
}
