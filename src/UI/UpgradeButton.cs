/*
 * One upgrade option for a tower. Init stores the upgrade, the tower and the shortcut, works out
 * the money and rock costs once, fills the labels and runs CheckConditions. CheckConditions
 * colours each cost and enables the button only when money, rock and tech level all allow it.
 * While the button is enabled, a pointer click or the matching key pays both costs, upgrades the
 * tower and closes the description panel. interactable changes only in CheckConditions, so it
 * stays as last set until that method runs again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 防御塔升级按钮
/// </summary>
public class UpgradeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [Header("相关物体组件")]
    public Button button;
    public Image iconImage;
    public TextMeshProUGUI nameTMP;
    public TextMeshProUGUI moneyCostTMP;
    public TextMeshProUGUI rockCostTMP;
    public TextMeshProUGUI shortCutTMP;

    private UpgradeData upgradeData;
    private Tower tower;
    private string shortcutKey;
    private int moneyCost;
    private int rockCost;

    [Header("动画相关")]
    public RectTransform rectTransform;
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;
    private Vector3 startScale;

    private void Awake()
    {
        startScale = rectTransform.localScale;
    }

    /// <summary>
    /// 初始化升级按钮
    /// </summary>
    public void Init(UpgradeData upgradeData, Tower tower, string shortcutKey, bool needDoScaleAnime)
    {
        this.upgradeData = upgradeData;
        this.tower = tower;
        this.shortcutKey = shortcutKey;
        //与Tower.TowerUpgrade中累计的消耗一致
        moneyCost = Singleton<ConstManager>.Instance.GetUpgradeCost(tower.TowerData.buildCost, upgradeData.upgradeCostRate);
        // The (int) cast drops the fraction, so 15 rock at a rate of 1.1 costs 16.
        rockCost = (int)(upgradeData.upgradeCostRock * Singleton<LevelBuffManager>.Instance.rockCostRate);

        iconImage.sprite = upgradeData.iconImage;
        nameTMP.text = upgradeData.GetNameText();
        moneyCostTMP.text = moneyCost.ToString();
        rockCostTMP.text = rockCost.ToString();
        // Shortens the key name for display: "Alpha3" shows as "3", "Minus" as "-" and "Equals" as
        // "="; any other name is shown whole.
        shortCutTMP.text = shortcutKey.Replace("Alpha", string.Empty).Replace("Minus", "-").Replace("Equals", "=");

        CheckConditions(Singleton<LevelDataManager>.Instance.Money, Singleton<LevelDataManager>.Instance.Rock, Singleton<LevelDataManager>.Instance.TechLevel, needDoScaleAnime);
    }

    /// <summary>
    /// 判断金币、石料与科技等级是否满足升级条件
    /// </summary>
    public void CheckConditions(int money, int rock, int techLevel, bool anime)
    {
        //太阳塔的等级即科技等级，其余塔的等级不能超过科技等级
        bool techEnough = tower is SunTower || tower.Level < techLevel;
        moneyCostTMP.color = money >= moneyCost ? Singleton<ConstManager>.Instance.UIGreen : Singleton<ConstManager>.Instance.UIRed;
        rockCostTMP.color = rock >= rockCost ? Singleton<ConstManager>.Instance.UIGreen : Singleton<ConstManager>.Instance.UIRed;

        bool canUpgrade = money >= moneyCost && rock >= rockCost && techEnough;
        // The pop plays only when the button turns from disabled to enabled and anime is true, not
        // on every check while the upgrade is affordable.
        if (canUpgrade && !button.interactable && anime)
        {
            ScaleButton();
        }
        button.interactable = canUpgrade;
    }

    public void OnKeyPressedEvent(string keyName)
    {
        // The key is compared with the full stored name, such as "Alpha3", not with the shortened
        // label.
        if (keyName == shortcutKey && button.interactable)
        {
            OnButtonClicked();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        CursorEventHander.CallDescribePanelEnableEvent(gameObject, upgradeData.GetNameText(), upgradeData.CreateDescribeString(tower, shortCutTMP.text));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CursorEventHander.CallDescribePanelDisableEvent();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // OnPointerClick is called apart from the Button's own click handling, so interactable is
        // checked here as well.
        if (button.interactable)
        {
            OnButtonClicked();
        }
    }

    /// <summary>
    /// 支付消耗并升级防御塔
    /// </summary>
    public void OnButtonClicked()
    {
        // Pays the costs fixed in Init; a rate that changed since then is not picked up here until
        // Init runs again.
        Singleton<LevelDataManager>.Instance.GainMoney(-moneyCost);
        Singleton<LevelDataManager>.Instance.GainRock(-rockCost);
        tower.TowerUpgrade(upgradeData);
        CursorEventHander.CallDescribePanelDisableEvent();
        CursorEventHander.CallClickUpgradeButtonEvent();
    }

    public void ScaleButton()
    {
        rectTransform.localScale = startScale;
        rectTransform.DOKill();
        rectTransform.DOScale(rectTransform.localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
    }
}
