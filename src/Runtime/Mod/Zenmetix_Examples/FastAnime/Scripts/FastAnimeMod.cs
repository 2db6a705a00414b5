/*
 * An example mod whose activation sets GameManager.useFastAnime to true and never resets it. It
 * returns fixed name, description, author and version strings whatever the language, and a null
 * icon.
 */
using UnityEngine;

public class FastAnimeMod : ModBase
{
    public override string GetModNameID()
    {
        return "Zenmetix_FastAnime";
    }
    public override string GetModNameText(string currentLanguage)
    {
        return "快速动画";
    }

    public override string GetModDescText(string currentLanguage)
    {
        return "加速或跳过部分游戏动画（如启动时的工作室logo）";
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
        Singleton<GameManager>.Instance.useFastAnime = true;
    }
}
