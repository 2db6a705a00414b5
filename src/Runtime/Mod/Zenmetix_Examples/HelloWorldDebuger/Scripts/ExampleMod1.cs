/*
 * A minimal example mod with a fixed ID, fixed text whatever the language, and a null icon. Its
 * activation hook only writes a log line, and ModManager.Start registers it first.
 */
using UnityEngine;

public class ExampleMod1 : ModBase
{
    public override string GetModNameID()
    {
        return "Zenmetix_HelloWorld";
    }
    public override string GetModNameText(string currentLanguage)
    {
        return "HelloWorldDebuger";
    }

    public override string GetModDescText(string currentLanguage)
    {
        return "This is an example mod, with Mod Arrow Tower";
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
        Debug.Log("Hello World");
    }
}
