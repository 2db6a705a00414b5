using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 出售防御塔按钮
/// </summary>
public class SellButton : MonoBehaviour, IPointerClickHandler
{
    [Header("相关物体组件")]
    public Button button;
    public TextMeshProUGUI moneyTMP;
    public TextMeshProUGUI rockTMP;
    public string shortcutKey;

    private Tower currentTower;

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    public void Init(Tower tower)
    {
        currentTower = tower;
        UpdateValue();
    }

    /// <summary>
    /// 更新出售所得，首次备战时全额返还
    /// </summary>
    public void UpdateValue()
    {
        if (currentTower == null)
            return;
        // Uses the same rounding as the degrade refund: a cost of 150 at 0.7 gives 105, shown as
        // 110.
        moneyTMP.text = "+" + Mathf.CeilToInt(currentTower.TotalMoneyCost *
            (Singleton<LevelStateManager>.Instance.IsFirstPrepare() ? 1.0f : Singleton<ConstManager>.Instance.towerConstConfig.sellFundsRate) / 10) * 10;
        // Rock is shown in full, with no rate applied.
        rockTMP.text = "+" + currentTower.TotalRockCost;
        button.interactable = true;
    }

    public void OnKeyPressedEvent(string keyName)
    {
        if (keyName == shortcutKey && currentTower != null && button.interactable)
        {
            OnButtonClicked();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (button.interactable)
        {
            OnButtonClicked();
        }
    }

    public void OnButtonClicked()
    {
        var tower = currentTower;
        // The payout comes from SellTower, not from the text this button shows.
        Singleton<MapTowerManager>.Instance.SellTower(tower);
        CursorEventHander.CallTowerSellEvent(tower);
    }
}
