/*
 * Shows one tooltip panel for whichever UI element is hovered and keeps it beside the mouse. An
 * enable call fills the title and body, fades the panel in and starts per-frame following. Each
 * frame Update raycasts the UI under the cursor and closes the panel once the triggering object is
 * no longer hit; otherwise it repositions the panel. Closing fades the panel out and parks it
 * off-screen, while it stays active.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class DescribePanelController : MonoBehaviour
{
    [Header("组件获取")] public GameObject describePanel; //描述面板

    public Localize titleLocal; //防御塔标题
    public Localize describeLocal; //防御塔描述

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI describeText;

    public float posx = 30f; //x轴偏移
    public float posy; //y轴偏移

    private GameObject currentGameObject; //当前是谁触发了面板
    private bool useDescribePanel; //是否要更新面板位置 激活面板跟随鼠标已经关闭面板跟随鼠标的标志

    [Header("动画相关")] public float fadeDuration; //消失的时间

    void Update()
    {
        if (!useDescribePanel) //如果不跟随 则直接退出
            return;
        if (!CheckState()) //如果 检测到鼠标已经移入其他物品 直接关闭自己
        {
            OnDescribePanelDisableEvent();
            return;
        }

        UpdatePos();
    }

    /// <summary>
    /// 检测鼠标状态
    /// </summary>
    public bool CheckState()
    {
        List<RaycastResult> raycastResults = new List<RaycastResult>();

        //碰撞信息
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition; //鼠标点击的位置
        // Any hit on currentGameObject counts as still hovering, not just the topmost hit.
        EventSystem.current.RaycastAll(eventData, raycastResults); //发射一条射线;
        //参数1 碰撞的事件信息 参数2 指向容器

        foreach (var item in raycastResults)
        {
            if (item.gameObject == currentGameObject)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 更新UI坐标
    /// </summary>
    public void UpdatePos()
    {
        float width = Screen.width; // 获取屏幕宽度
        float height = Screen.height; //获取屏幕高度

        //这里算法是采用屏幕宽度和父物体宽度等比计算的
        float panelWidth = describePanel.GetComponent<RectTransform>().rect.width *
                           (Screen.width / transform.parent.GetComponent<RectTransform>().sizeDelta.x);
        float panelHeight = describePanel.GetComponent<RectTransform>().rect.height *
                            (Screen.height / transform.parent.GetComponent<RectTransform>().sizeDelta.y);

        float newPosx = posx * (Screen.width / transform.parent.GetComponent<RectTransform>().sizeDelta.x);
        float newPosy = posy * (Screen.height / transform.parent.GetComponent<RectTransform>().sizeDelta.y);

        var newPos = Input.mousePosition; //获取鼠标位置信息 坐标的左下角为(0,0)

        bool rightHelf = newPos.x < width / 2; //判断是否在屏幕左半部分
        bool upHelf = newPos.y >= height / 2; //判断是否在屏幕上半部分

        // x是否越界
        if (rightHelf)
        {
            newPos.x = newPos.x + newPosx;
        }
        else
        {
            // On the right half, the panel shifts left by the offset plus its own width.
            newPos.x = newPos.x - newPosx - panelWidth;
        }


        // y是否越界
        if (upHelf)
        {
            newPos.y = newPos.y + newPosy;
        }
        else
        {
            // In the lower half, the panel's height is added back. For example, mouse y 100,
            // offset 10 and height 150 give 240.
            newPos.y = newPos.y - newPosy + panelHeight;
        }

        describePanel.transform.position = newPos; //赋值给UI新的位置
    }

    //防御塔悬浮UI面板Visible激活事件
    //callGameObject 是谁触发了这个面板
    public void OnDescribePanelEnableEvent(GameObject callGameObject, string titleKey, string describeKey,
        bool onlyText)
    {
        if (titleKey == "" || describeKey == "")
            return;
        // Killing the earlier tweens first stops a pending fade-out, so its completion callback
        // cannot move the re-shown panel off-screen.
        DOTween.Kill(describePanel.GetComponent<CanvasGroup>());
        useDescribePanel = true;

        describePanel.SetActive(true);
        currentGameObject = callGameObject; //谁触发的都可以
        // Unless onlyText is set, the key is passed through LocalizedString to get the translated
        // text.
        titleText.text = onlyText ? titleKey : (string)(LocalizedString)titleKey;
        describeText.text = onlyText ? describeKey : (string)(LocalizedString)describeKey;
        describePanel.GetComponent<CanvasGroup>().DOFade(1f, fadeDuration).SetUpdate(true);
    }

    //防御塔悬浮UI面板Visible消失事件
    public void OnDescribePanelDisableEvent()
    {
        DOTween.Kill(describePanel.GetComponent<CanvasGroup>());
        useDescribePanel = false;
        describePanel.GetComponent<CanvasGroup>().DOFade(0, fadeDuration).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>{describePanel.transform.position = new Vector3(-10000, -10000, -10000);});
        //渐变消失
    }
}
