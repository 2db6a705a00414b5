/*
 * Static relay for mouse-driven gameplay events: callers raise an event through its matching Call
 * method, and the subscribed listeners run synchronously in subscription order. Every Call method
 * uses a null-conditional invoke, so raising an event with no subscribers does nothing. Because
 * the events are static, subscriptions outlive scene objects, and listeners must remove
 * themselves.
 */
using System;
using UnityEngine;

//------------------关于鼠标的事件-------------------
//点击后会呼叫
public class CursorEventHander
{
    /// <summary>
    /// 点击到空白区域的事件
    /// </summary>
    public static event Action ClickEmptyEvent;
    public static void CallClickEmptyEvent()
    {
        ClickEmptyEvent ?.Invoke();
    }

    /// <summary>
    /// 点击防御塔的事件
    /// </summary>
    public static event Action<Tower> ClickTowerEvent;
    public static void CallClickTowerEvent(Tower tower)
    {
        ClickTowerEvent ?.Invoke(tower);
    }

    /// <summary>
    /// 点击升级按钮的事件
    /// </summary>
    public static event Action ClickUpgradeButtonEvent;
    public static void CallClickUpgradeButtonEvent()
    {
        ClickUpgradeButtonEvent ?.Invoke();
    }

    /// <summary>
    /// 点击建造建筑按钮的事件
    /// </summary>
    public static event Action<GameObject> ClickBuildButtonEvent;
    public static void CallClickBuildButtonEvent(GameObject buildTower)
    {
        ClickBuildButtonEvent ?.Invoke(buildTower);
    }

    /// <summary>
    /// 退出建造模式的事件
    /// </summary>
    public static event Action<bool> ExitBuildModeEvent;
    /// <summary>
    /// hasbuild defaults to false, so a plain call reports that build mode ended without a tower
    /// being built.
    /// </summary>
    public static void CallExitBuildModeEvent(bool hasbuild = false)
    {
        ExitBuildModeEvent ?.Invoke(hasbuild);
    }

    /// <summary>
    /// 出售防御塔的事件
    /// </summary>
    public static event Action<Tower> TowerSellEvent;
    public static void CallTowerSellEvent(Tower tower)
    {
        TowerSellEvent ?.Invoke(tower);
    }
    /// <summary>
    /// 防御塔降级的事件
    /// </summary>
    public static event Action<Tower> TowerDegradeEvent;
    public static void CallTowerDegradeEvent(Tower tower)
    {
        TowerDegradeEvent ?.Invoke(tower);
    }

    /// <summary>
    /// 描述界面启用的事件
    /// </summary>
    public static event Action<GameObject, string, string, bool> DescribePanelEnableEvent;
    /// <summary>
    /// onlyText defaults to false; the calling object, title and text are passed through unchanged
    /// for the listeners to lay out.
    /// </summary>
    public static void CallDescribePanelEnableEvent(GameObject callGameObject, string title, string describe, bool onlyText = false)
    {
        DescribePanelEnableEvent ?.Invoke(callGameObject, title, describe, onlyText);
    }

    /// <summary>
    /// 描述界面禁用的事件
    /// </summary>
    public static event Action DescribePanelDisableEvent;
    public static void CallDescribePanelDisableEvent()
    {
        DescribePanelDisableEvent ?.Invoke();
    }
}
