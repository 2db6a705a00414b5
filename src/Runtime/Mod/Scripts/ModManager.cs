/*
 * Keeps every registered mod and the subset that is running, and saves which mod IDs are switched
 * on under the key Mods. Start loads that list or begins an empty one, registers the four built-in
 * mods, initializes the mod APIs, and starts LoadMods. After three frames, LoadMods activates
 * every registered mod whose ID is saved as active, and mods registered after that point are
 * activated at once. Update runs each active mod's Update. SetModActive only edits and saves the
 * list and sets ModActiveListModified; it neither starts nor stops any mod here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModManager : Singleton<ModManager>
{
    // 完整的模组列表
    private List<ModBase> modList = new();
    // 已经生效的模组列表
    private List<ModBase> activeModList = new();
    // 当前的模组用户设置
    private ModSaveData curSaveData;
    private bool modActiveListModified = false;
    private bool gameInited = false;
    public int modCount => modList.Count;
    public int activeModCount => activeModList.Count;

    public List<ModBase> ModList { get => modList; set => modList = value; }
    public ModSaveData CurSaveData { get => curSaveData; set => curSaveData = value; }
    public bool ModActiveListModified { get => modActiveListModified; set => modActiveListModified = value; }

    // Start is called before the first frame update
    void Start()
    {
        // 在启动时尝试加载先前的保存数据
        CurSaveData = Singleton<SaveLoadManager>.Instance.Load<ModSaveData>("Mods");

        // Load gives null when nothing is stored, so a fresh ModSaveData with an empty list is
        // created, and later Contains and Add calls always have a list to use.
        if (curSaveData == null)
        {
            curSaveData = new();
            curSaveData.activeModList = new List<string>();
        }

        RegisterMod(new ExampleMod1());
        RegisterMod(new AllTowerMod());
        RegisterMod(new FastAnimeMod());
        RegisterMod(new ForTheWorthyMod());
        Singleton<ModAPI>.Instance.TryInitAll();
        StartCoroutine(LoadMods());
    }

    public IEnumerator LoadMods()
    {
        // gameInited is set only after three frames. Until then, RegisterMod only adds to modList,
        // and the loop below activates those mods.
        yield return null;
        yield return null;
        yield return null;
        gameInited = true;

        foreach (ModBase modBase in modList)
        {
            if (CurSaveData.activeModList.Contains(modBase.GetModNameID()))
            {
                activeModList.Add(modBase);
                modBase.SetActive();
            }
        }
    }
    /// <summary>
    /// 在保存的设置中启用或停用指定模组，列表有变化时立即保存
    /// </summary>
    /// <param name="modNameID">模组的名称（即modNameID）</param>
    public void SetModActive(string modNameID, bool active)
    {
        // 如果是活动状态就将这个mod加入启用列表
        if (active)
        {
            // Adding an ID that is already present changes nothing and skips the save; removing an
            // absent ID below does the same.
            if (!curSaveData.activeModList.Contains(modNameID))
            {
                curSaveData.activeModList.Add(modNameID);
                ModActiveListModified = true;
                SaveSettings();
            }
        }
        else
        {
            // 反之移除即可
            if (curSaveData.activeModList.Contains(modNameID))
            {
                curSaveData.activeModList.Remove(modNameID);
                ModActiveListModified = true;
                SaveSettings();
            }
        }
    }

    public void SaveSettings()
    {
        // 存储最新的模组是否生效的设置
        Singleton<SaveLoadManager>.Instance.Save<ModSaveData>(CurSaveData, "Mods");
    }
    public void Update()
    {
        // 执行所有生效的模组的update
        foreach (var modbase in activeModList)
        {
            modbase.Update();
        }
    }

    public void RegisterMod(ModBase modBase)
    {
        modList.Add(modBase);

        // 假如当前是在游戏启动后的情景，就立刻加载这个mod
        if (gameInited && CurSaveData.activeModList.Contains(modBase.GetModNameID()))
        {
            activeModList.Add(modBase);
            modBase.SetActive();
        }
    }
}
