using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 防御塔降级按钮，撤销最后一次升级并返还其消耗
/// </summary>
public class DegradeButton : MonoBehaviour, IPointerClickHandler
{
    [Header("相关物体组件")]
    public Button button;
    public TextMeshProUGUI moneyTMP;
    public TextMeshProUGUI rockTMP;
    public string shortcutKey;

    private Tower currentTower;
    private int money;
    private int rock;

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
    /// 更新降级返还，首次备战时全额返还
    /// </summary>
    public void UpdateValue()
    {
        // Does nothing until Init has given a tower.
        if (currentTower == null)
            return;
        //未升级的塔不能降级
        if (currentTower.HistoryUpgradeList.Count == 0)
        {
            money = rock = 0;
            button.interactable = false;
        }
        else
        {
            // The refund covers only the last upgrade, the same one OnButtonClicked undoes.
            var data = currentTower.HistoryUpgradeList[currentTower.HistoryUpgradeList.Count - 1];
            // Rounds up to a multiple of 10. An upgrade cost of 95 at rate 0.5 gives 4.75, then 5,
            // then 50. During the first prepare the full cost is refunded.
            money = Mathf.CeilToInt(Singleton<ConstManager>.Instance.GetUpgradeCost(currentTower.TowerData.buildCost, data.upgradeCostRate) *
                (Singleton<LevelStateManager>.Instance.IsFirstPrepare() ? 1.0f : Singleton<ConstManager>.Instance.towerConstConfig.sellFundsRate) / 10) * 10;
            // The cast truncates: 5 × 1.5 gives 7.
            rock = (int)(data.upgradeCostRock * Singleton<LevelBuffManager>.Instance.rockCostRate);
            button.interactable = true;
        }
        moneyTMP.text = "+" + money;
        rockTMP.text = "+" + rock;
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
        // Pays the amounts from the last UpdateValue before the upgrade is removed. UpdateValue
        // must reflect the current upgrade history.
        Singleton<LevelDataManager>.Instance.GainMoney(money);
        Singleton<LevelDataManager>.Instance.GainRock(rock);
        tower.TowerDegrade(tower.HistoryUpgradeList[tower.HistoryUpgradeList.Count - 1]);
        CursorEventHander.CallTowerDegradeEvent(tower);
    }
}
