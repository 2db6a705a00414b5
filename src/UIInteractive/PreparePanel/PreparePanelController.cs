/*
 * Runs tower selection before a battle. The chosen towers live in GameDataManager's
 * CurrentTowerList. Select buttons are built from playerTowers each time selection starts, and a
 * fixed row of hold buttons, limited to MaxSelectTower, shows that list in order. Every add,
 * remove or reorder edits the list and then calls Refresh, which redraws both rows and the count
 * and, when the list changed, asks the build buttons to refresh. The start button, or startKey
 * while selecting, raises the end-of-selection event with the firstSelect flag given at start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 备战面板：开始战斗前选择上场的防御塔
/// </summary>
public class PreparePanelController : MonoBehaviour
{
    [Header("相关物体组件")]
    public GameObject preparePanel;
    //可选择的防御塔按钮面板
    public MovePanel selectButtonPanel;
    public Transform selectButtonParent;
    public GameObject selectButtonPrefab;
    //已上场的防御塔按钮
    public List<TowerHoldButton> holdButtonList;
    public Button startButton;
    public TextMeshProUGUI countTMP;
    public string startKey;

    private List<TowerSelectButton> selectButtonList = new List<TowerSelectButton>();
    private bool selecting;
    private bool firstSelect;

    public void OnKeyPressedEvent(string keyName)
    {
        if (selecting && keyName == startKey)
        {
            ClickStartButton();
        }
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {
        //按可上场数量显示上场按钮
        for (int i = 0; i < holdButtonList.Count; i++)
        {
            holdButtonList[i].SetController(this);
            holdButtonList[i].SetIndex(i);
            // Slots at or past MaxSelectTower are hidden, so 6 hold buttons with a limit of 4
            // leave indexes 0–3 shown.
            holdButtonList[i].gameObject.SetActive(i < Singleton<GameDataManager>.Instance.MaxSelectTower);
        }
    }

    public void OnDisableUIEvent()
    {
        selecting = false;
        startButton.interactable = false;
        DestroySelectButtons();
        preparePanel.SetActive(false);
    }

    public void OnStartSelectTowerEvent(bool firstSelect)
    {
        this.firstSelect = firstSelect;
        selecting = true;
        startButton.interactable = true;
        preparePanel.SetActive(true);
        GetComponent<MovePanel>().MoveIn();
        MoveInSelectButton();
    }

    public void OnEndSelectTowerEvent()
    {
        selecting = false;
        startButton.interactable = false;
        GetComponent<MovePanel>().MoveOut();
        selectButtonPanel.MoveOut();
    }

    /// <summary>
    /// 移入可选择的防御塔按钮
    /// </summary>
    public void MoveInSelectButton()
    {
        // The old select buttons are removed first, so starting selection again does not duplicate
        // them.
        DestroySelectButtons();
        foreach (var towerPrefab in Singleton<GameDataManager>.Instance.playerTowers)
        {
            var selectButton = Instantiate(selectButtonPrefab, selectButtonParent).GetComponent<TowerSelectButton>();
            selectButton.Init(this, towerPrefab.GetComponent<Tower>());
            selectButtonList.Add(selectButton);
        }
        selectButtonPanel.MoveIn();
        // Passing false marks the towers already chosen without raising the build-button refresh,
        // since the list has not changed.
        Refresh(false);
    }

    /// <summary>
    /// 点击可选择的防御塔：未选择的加入上场列表，已选择的移出
    /// </summary>
    public void ClickSelectTowerButton(string towerName, bool interactable)
    {
        var towerList = Singleton<GameDataManager>.Instance.CurrentTowerList;
        if (interactable)
        {
            // When the list is full, the click is ignored and nothing is refreshed.
            if (towerList.Count >= Singleton<GameDataManager>.Instance.MaxSelectTower)
                return;
            towerList.Add(Singleton<GameDataManager>.Instance.GetTowerPrefabByType(towerName));
        }
        else
        {
            // Removes every entry with that towerName.
            towerList.RemoveAll(tower => tower.GetComponent<Tower>().TowerData.towerName == towerName);
        }
        Refresh(true);
    }

    /// <summary>
    /// 点击上场的防御塔：移出上场列表
    /// </summary>
    public void ClickHoldButton(int index)
    {
        // index is the hold slot, which matches the list position because Refresh puts
        // towerList[i] in slot i; the towers after it shift up by one.
        Singleton<GameDataManager>.Instance.CurrentTowerList.RemoveAt(index);
        Refresh(true);
    }

    /// <summary>
    /// 上场的防御塔前移一位
    /// </summary>
    public void OnClickHoldButtonUp(int index)
    {
        // Slot 0 has nowhere to move. Otherwise the entry swaps with the one before it, so [A, B,
        // C] with index 2 becomes [A, C, B].
        if (index == 0)
            return;
        var towerList = Singleton<GameDataManager>.Instance.CurrentTowerList;
        var temp = towerList[index - 1];
        towerList[index - 1] = towerList[index];
        towerList[index] = temp;
        Refresh(true);
    }

    /// <summary>
    /// 结束备战
    /// </summary>
    public void ClickStartButton()
    {
        LevelEventHander.CallEndSelectTowerEvent(firstSelect);
    }

    /// <summary>
    /// 按上场列表刷新按钮，列表改变时刷新建造按钮
    /// </summary>
    public void Refresh(bool changed)
    {
        var towerList = Singleton<GameDataManager>.Instance.CurrentTowerList;
        for (int i = 0; i < holdButtonList.Count; i++)
        {
            if (i < towerList.Count)
                holdButtonList[i].SetNewTower(towerList[i].GetComponent<Tower>());
            else
                holdButtonList[i].ClearTower();
        }
        foreach (var selectButton in selectButtonList)
        {
            // Select buttons are matched by towerName, not by prefab reference.
            if (towerList.Exists(tower => tower.GetComponent<Tower>().TowerData.towerName == selectButton.CurrentTower.TowerData.towerName))
                selectButton.Select();
            else
                selectButton.CancelSelect();
        }
        countTMP.text = towerList.Count + "/" + Singleton<GameDataManager>.Instance.MaxSelectTower;
        if (changed)
        {
            LevelEventHander.CallRefreshBuildButtonEvent();
        }
    }

    public void DestroySelectButtons()
    {
        foreach (var selectButton in selectButtonList)
        {
            // Destroy takes effect at the end of the frame, but the list is emptied now, so
            // Refresh no longer touches these buttons.
            Destroy(selectButton.gameObject);
        }
        selectButtonList.Clear();
    }
}
