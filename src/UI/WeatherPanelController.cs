/*
 * Lists the active level buffs as icon entries on a panel that slides in when the level UI is
 * enabled and slides out when it is disabled. OnWeatherChangeEvent rebuilds the entries from
 * LevelBuffEventManager's current buff list. ClearButtons destroys the entries on level load,
 * before each rebuild and after the slide out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 天气面板控制
/// </summary>
public class WeatherPanelController : MonoBehaviour
{
    /// <summary>
    /// 面板物体
    /// </summary>
    public GameObject weatherPanel;
    /// <summary>
    /// 介绍生成父亲
    /// </summary>
    public Transform parent;
    /// <summary>
    /// 介绍预制体
    /// </summary>
    public GameObject infoPrefab;
    /// <summary>
    /// 生成的天气列表
    /// </summary>
    private List<EventInfo> weatherInfos = new List<EventInfo>();
    /// <summary>
    /// 初始化
    /// </summary>
    public void Awake()
    {
    }

    /// <summary>
    /// 载入关卡监听
    /// </summary>
    /// <param name="levelData"></param>
    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
    }

    /// <summary>
    /// 启用界面事件监听
    /// </summary>
    /// <param name="levelData"></param>
    public void OnEnableUIEvent(LevelData_SO levelData)
    {
        //移入移入动画上边缘面板
        weatherPanel.SetActive(true);
        GetComponent<MovePanel>().MoveIn(-1, -1, null);
    }

    /// 游戏面板活动
    /// <summary>
    /// 禁用界面事件监听
    /// </summary>
    public void OnDisableUIEvent(bool isVictory)
    {
        //移出动画上边缘面板
        GetComponent<MovePanel>().MoveOut(-1, -1, () =>
        {
            // Entries are cleared and the panel object is deactivated only inside the callback
            // passed to MoveOut, not before the slide starts.
            ClearButtons();
            weatherPanel.SetActive(false);
        });
    }

    /// 天气改变监听
    /// <summary>
    /// 天气改变监听
    /// </summary>
    public void OnWeatherChangeEvent()
    {
        //清空之间生成的按钮
        ClearButtons();
        //生成
        var buffTypeList = Singleton<LevelBuffEventManager>.Instance.GetCurrentBuffList();
        foreach (BuffType buffType in buffTypeList)
        {
            // Buffs whose info has showIcon false get no entry, so the panel can show fewer
            // entries than there are active buffs.
            if (Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(buffType).showIcon)
            {
                var eventInfo = Instantiate(infoPrefab, parent).GetComponent<EventInfo>();
                weatherInfos.Add(eventInfo);
                var buff = Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(buffType);
                // Name and description are built from the value that Peek returns for this buff
                // type in BuffTypeDict; Peek reads it without removing it.
                eventInfo.Init(
                    buff.buffIcon,
                    buff.CreateName(Singleton<LevelBuffEventManager>.Instance.BuffTypeDict[buffType].Peek()),
                    buff.CreateDescribe(Singleton<LevelBuffEventManager>.Instance.BuffTypeDict[buffType].Peek()),
                    false
                    );
            }
        }
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData()
    {
        //清空之间生成的按钮
        ClearButtons();
    }

    /// <summary>
    /// 清空之间生成的按钮
    /// </summary>
    public void ClearButtons()
    {
        // Destroys every entry and empties the list, so the next rebuild starts from nothing;
        // calling this twice is harmless.
        foreach (EventInfo eventInfo in weatherInfos)
        {
            Destroy(eventInfo.gameObject);
        }
        weatherInfos.Clear();
    }
}
