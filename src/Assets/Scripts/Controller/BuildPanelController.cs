/*
 * Manages the row of tower build buttons: it spawns one BuildButton per tower prefab, passes key,
 * money, tech, selection and build-mode events on to each button, and tears the row down again.
 * Two flags gate the forwarding. CreateButtons sets buttonExsit and ResetData clears it.
 * levelStarted is set on level load and cleared when the UI is disabled. The panel slides through
 * the MovePanel component on the same object, and Refresh rebuilds the row from CurrentTowerList
 * between a slide-out and a slide-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuildPanelController : MonoBehaviour
{
    [Header("脚本组件")] public GameObject buildButton;

    private List<BuildButton> buildButtonList = new List<BuildButton>();

    public List<BuildButton> BuildButtonList
    {
        get => buildButtonList;
        set => buildButtonList = value;
    }


    /// <summary>
    /// Shortcut key names are handed out in order, one per button, and buttons past the end of this
    /// list get an empty string.
    /// </summary>
    public List<string> shortcutKeyList;

    private bool buttonExsit; //按钮是否存在
    private bool buildMode;   //是否在建造模式

    //控制关卡是否已经开始,关卡未开始时无法建造
    private bool levelStarted;

    [Header("动画相关")] //动画相关
    public RectTransform rectTransform;

    public Ease moveEase; //移动效果

    public float changeMoveDuration = 1f;
    public float changeFadeDuration = 0.5f;

    /// <summary>
    /// Awake captures this position, and ResetData and OnDisableUIEvent snap rectTransform back to
    /// it.
    /// </summary>
    private Vector3 startPos;

    private void Awake()
    {
        startPos = rectTransform.localPosition;
    }

    public void OnRefreshBuildButtonEvent()
    {
        Refresh();
    }

    public void OnKeyPressedEvent(string keyName)
    {
        if (!buttonExsit) return;
        if (!levelStarted) return;
        foreach (var buildButton in buildButtonList)
        {
            buildButton.OnKeyPressedEvent(keyName);
        }
    }


    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
        levelStarted = true;
    }

    //建造科技研发时,检测建造按钮状态
    public void OnTechUpgradeEvent(int level)
    {
        if (!buttonExsit) return;
        if (!levelStarted) return;

        foreach (var buildButton in buildButtonList)
        {
            buildButton.CheckCondition();
        }
    }

    //金钱更新时检测 按钮可用状态
    public void OnMoneyUpdateEvent(int number)
    {
        if (!buttonExsit) return;
        if (!levelStarted) return;

        foreach (var buildButton in buildButtonList)
        {
            buildButton.CheckCondition();
        }
    }

    //退出建造模式
    public void OnExitBuildModeEvent(bool hasbuild)
    {
        buildMode = false;
        foreach (var buildButton in buildButtonList)
        {
            buildButton.OnExitBuildModeEvent(hasbuild);
        }
    }

    /// <summary>
    /// Any button still flagged as selected is told to leave build mode with false, which clears
    /// the earlier selection.
    /// </summary>
    public void OnClickBuildButtonEvent(GameObject buildTower)
    {
        buildMode = true;
        foreach (var buildButton in buildButtonList)
        {
            if (buildButton.IsSelected)
            {
                buildButton.OnExitBuildModeEvent(false);
            }
        }
    }


    public void OnEnableUIEvent(LevelData_SO levelData)
    {
        //加载进入动画
        GetComponent<MovePanel>().MoveIn();
        //创建按钮
        CreateButtons(Singleton<GameDataManager>.Instance.CurrentTowerList);
    }

    public void OnDisableUIEvent(bool isVictory)
    {
        // Clearing levelStarted makes key, money and tech events no-ops. Buttons are made
        // non-interactable at once, but they are only destroyed in the fade-complete callback.
        levelStarted = false;
        foreach (var buildButton in buildButtonList)
        {
            buildButton.button.interactable = false;
        }
        rectTransform.localPosition = startPos;
        GetComponent<MovePanel>().MoveOut(onFadeComplete: () => DeleteButtons());
    }


    /// <summary>
    /// Buttons whose tower can be built in the prepare phase get their cooldown refreshed, and
    /// every other button is put into cooldown.
    /// </summary>
    public void OnStartSelectTowerEvent(bool firstSelect)
    {
        if (!buttonExsit) return;
        foreach (var buildButton in buildButtonList)
        {
            if (buildButton.Tower.TowerData.buildInPrepare)
            {
                buildButton.RefreshCoolDown();
            }
            else
            {
                buildButton.SetCooldown();
            }
        }
    }

    public void OnEndSelectTowerEvent(bool firstSelect)
    {
        if (!buttonExsit) return;
        foreach (var buildButton in buildButtonList)
        {
            buildButton.CheckCondition();
            // Cooldown is applied to non-prepare towers only on the first selection.
            if (!buildButton.Tower.TowerData.buildInPrepare && firstSelect)
            {
                buildButton.SetCooldown();
            }
        }
    }

    //重置数据
    public void ResetData()
    {
        rectTransform.localPosition = startPos;
        // Clearing buttonExsit gates the event handlers until CreateButtons runs again.
        // levelStarted is left as it was.
        buttonExsit = buildMode = false;
        DeleteButtons();
    }


    //创建防御塔建造按钮
    public void CreateButtons(List<GameObject> towerPrefabs)
    {
        buttonExsit = true;
        var keyIndex = 0;
        for (var j = 0; j < towerPrefabs.Count; j++)
        {
            // A prefab named SecretTower is replaced in the caller's list itself. It takes the
            // previous entry, or at index 0 a random entry of playerTowers. Replacements copy
            // forward, so [A, Secret, Secret] becomes [A, A, A].
            if (towerPrefabs[j].GetComponent<Tower>().TowerData.towerName == "SecretTower")
            {
                if (j - 1 >= 0)
                {
                    towerPrefabs[j] = towerPrefabs[j - 1];
                }
                else
                {
                    towerPrefabs[j] = Singleton<GameDataManager>.Instance.playerTowers[
                        UnityEngine.Random.Range(0, Singleton<GameDataManager>.Instance.playerTowers.Count)];
                }
            }
            var btn = Instantiate(buildButton, transform);
            btn.GetComponent<BuildButton>()
                .Init(towerPrefabs[j], keyIndex < shortcutKeyList.Count ? shortcutKeyList[keyIndex++] : "");
            buildButtonList.Add(btn.GetComponent<BuildButton>());
        }
    }


    //删除防御塔建造按钮
    public void DeleteButtons()
    {
        // Destroy takes effect at the end of the frame, but the list is cleared immediately, so
        // the handlers stop reaching these buttons at once.
        foreach (var buildButton in buildButtonList)
        {
            //删除游戏对象
            Destroy(buildButton.gameObject);
        }

        //清空列表
        buildButtonList.Clear();
    }


    //刷新防御塔建造按钮,主要是重新抽取塔 随机性
    public void Refresh()
    {
        StartCoroutine(RefreshButtons());
    }

    public IEnumerator RefreshButtons()
    {
        GetComponent<MovePanel>().MoveOut(changeMoveDuration, changeFadeDuration);

        foreach (var buildButton in buildButtonList)
        {
            buildButton.button.interactable = false;
        }

        // The wait uses real time, so the rebuild happens after changeMoveDuration even while
        // timeScale is zero.
        yield return new WaitForSecondsRealtime(changeMoveDuration);
        CursorEventHander.CallExitBuildModeEvent();
        //删除建造按钮
        ResetData();

        //重新创造按钮
        CreateButtons(Singleton<GameDataManager>.Instance.CurrentTowerList);

        //加载进入动画
        GetComponent<MovePanel>().MoveIn(changeMoveDuration, changeFadeDuration);
    }
}
