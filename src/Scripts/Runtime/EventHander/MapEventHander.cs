/*
 * Static delegates for map and menu actions, each with a Call method that invokes it only when it
 * is non-null. They are public fields rather than events, so any code can also invoke them
 * directly or replace every subscriber with =.
 */
using System;

public class MapEventHander
{
    /// <summary>
    /// 点击章节按钮
    /// </summary>
    public static Action<string, bool> ClickChapterButtonEvent;
    /// <summary>
    /// 进入关卡
    /// </summary>
    public static Action<LevelDataGroup_SO> ClickLevelButtonEvent;
    /// <summary>
    /// 回到菜单
    /// </summary>
    public static Action BackToMenuEvent;
    /// <summary>
    /// 硬币更新面板
    /// </summary>
    public static Action CoinUpdateEvent;
    /// <summary>
    /// 刷新科技树
    /// </summary>
    public static Action RefreshTechMapEvent;
    /// <summary>
    /// auto defaults to false when the argument is omitted.
    /// </summary>
    public static void CallClickChapterButtonEvent(string levelChapterName,bool auto = false)
    {
        ClickChapterButtonEvent?.Invoke(levelChapterName, auto);
    }
    public static void CallClickLevelButtonEvent(LevelDataGroup_SO levelDataGroup_SO)
    {
        ClickLevelButtonEvent?.Invoke(levelDataGroup_SO);
    }
    public static void CallBackToMenuEvent()
    {
        BackToMenuEvent?.Invoke();
    }
    public static void CallCoinUpdateEvent()
    {
        CoinUpdateEvent?.Invoke();
    }
    public static void CallRefreshTechMapEvent()
    {
        RefreshTechMapEvent?.Invoke();
    }
}
