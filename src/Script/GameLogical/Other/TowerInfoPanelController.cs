/*
 * Shows the selected tower's details: icon, health bar, name, one row per modified stat, a list of
 * its upgrades, and sell and degrade buttons. panelExsit and currentTower are the shared state.
 * Game events open the panel on a tower click, refresh it on upgrade, degrade or revive, and close
 * it on sell, empty clicks, build clicks or UI shutdown. Each refresh destroys the previous rows
 * and rebuilds them from the tower's current values compared with its base data.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TowerInfoPanelController : MonoBehaviour
{
    [Header("组件获取")]
    public GameObject towerInfoPanel;
    public Image towerBaseImage;
    public Image towerFillImage;
    public TextMeshProUGUI towerNameTMP;
    public TextMeshProUGUI healthTMP;
    public Transform elementParent;
    public Transform upgradeParent;
    public GameObject elementPrefab;
    public GameObject upgradePrefab;
    public SellButton sellButton;
    public DegradeButton degradeButton;
    public float touchSizeMulRate = 1.34f;
    public Color normalNameColor;
    public Color deathNameColor;
    public Color highHealthColor;
    public Color normalHealthColor;
    public Color lowHealthColor;
    public string upgradeDescribeTitle;

    /// <summary>
    /// True between OpenPanel and ClosePanel or ResetData; ClosePanel keeps the panel object active
    /// while MovePanel slides it out.
    /// </summary>
    private bool panelExsit;
    private Tower currentTower;

    /// <summary>
    /// Rows created by DisplayElement and UpdatePanel, kept so DestroyElements can remove them
    /// before each rebuild.
    /// </summary>
    private List<GameObject> currentElement = new List<GameObject>();
    private List<GameObject> currentUpgrade = new List<GameObject>();

    [Header("动画相关")]
    public RectTransform rectTransform;
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;
    private Vector3 startScale;
    public void Awake()
    {
        // Resting scale, restored before each pop animation so repeated tweens do not stack.
        startScale = rectTransform.localScale;
    }
    public void OnTowerGainHpEvent(Tower tower)
    {
        if(panelExsit && (currentTower != null) && (tower == currentTower))
        {
            UpdateHealth();
        }
    }

    public void OnKeyPressedEvent(string keyName)
    {
        sellButton.OnKeyPressedEvent(keyName);
        degradeButton.OnKeyPressedEvent(keyName);
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {
    }

    public void OnTowerSellEvent(Tower tower)
    {
        // Selling the shown tower closes the panel; sales of other towers are ignored.
        if(panelExsit && (currentTower == tower))
        {
            ClosePanel();
        }
    }

    

    public void OnTowerDeathEvent(Tower tower)
    {
        if (panelExsit && (currentTower != null) && (tower == currentTower))
        {
            // A revivable tower stays shown and is refreshed with a flash; any other dead tower
            // closes the panel.
            if (currentTower.TowerData.canBeRevive)
            {
                UpdatePanel(true);
            }
            else
            {
                ClosePanel();
            }
        }
    }

    public void OnClickTowerEvent(Tower tower)
    {
        currentTower = tower;
        // Captured before OpenPanel sets the flag: a freshly opened panel relies on MovePanel's
        // slide-in, and only switching towers while the panel is open plays the flash and pop.
        var originPanel = panelExsit;
        if (!panelExsit)
        {
            OpenPanel();
        }
        UpdatePanel(originPanel);
    }

    public void OnClickEmptyEvent()
    {
        if (panelExsit)
        {
            ClosePanel();
        }
    }

    public void OnTowerDegradeEvent(Tower tower)
    {
        UpdatePanel(true);
    }

    public void OnClickUpgradeButtonEvent()
    {
        UpdatePanel(true);
    }

    public void OnClickBuildButtonEvent(GameObject buildTower)
    {
        if (panelExsit)
        {
            ClosePanel();
        }
    }

    public void OnDisableUIEvent(bool isVictory)
    {
        // When the panel is already closed, only the hidden state is enforced; when it is open,
        // ClosePanel clears the tower and slides out.
        if (!panelExsit)
        {
            currentTower = null;
            towerInfoPanel.SetActive(false);
        }
        else
        {
            ClosePanel();
        }
    }

    public void OnStartSelectTowerEvent(bool firstSelect)
    {
    }

    public void OnEndSelectTowerEvent()
    {
        sellButton.UpdateValue();
        degradeButton.UpdateValue();
    }

    public void ResetData()
    {
        rectTransform.localScale = startScale;
        currentTower = null;
        panelExsit = false;
        DestroyElements();
        towerInfoPanel.SetActive(false);
        sellButton.gameObject.SetActive(false);
        degradeButton.gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        panelExsit = true;
        towerInfoPanel.SetActive(true);
        sellButton.gameObject.SetActive(true);
        degradeButton.gameObject.SetActive(true);
        GetComponent<MovePanel>().MoveIn();
    }

    public void ClosePanel()
    {
        currentTower = null;
        panelExsit = false;


        GetComponent<MovePanel>().MoveOut();
        // Sell and degrade stay visible during the slide-out but cannot be clicked.
        sellButton.GetComponent<Button>().interactable = false;
        degradeButton.GetComponent<Button>().interactable = false;
    }

    public void UpdateHealth()
    {
        // The float cast avoids integer division: Health 45 of MaxHealth 100 gives 0.45.
        towerFillImage.fillAmount = (float)currentTower.Health / currentTower.MaxHealth;
        // A fill of 0.6 or more uses highHealthColor, 0.3 up to 0.6 uses normalHealthColor, and
        // below 0.3 uses lowHealthColor. The percentage is truncated, so 0.999 shows " 99%".
        healthTMP.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(towerFillImage.fillAmount >= 0.3f ? (towerFillImage.fillAmount >= 0.6f ? highHealthColor : normalHealthColor) : lowHealthColor) + "> " + ((int)(towerFillImage.fillAmount * 100f)).ToString() + "%</color>";
    }

    /// <summary>
    /// Requires currentTower to be set; anime adds the flash and pop for refreshes of a panel that
    /// is already visible.
    /// </summary>
    public void UpdatePanel(bool anime = false)
    {
        if (anime)
        {
            GetComponent<FlashImage>().Flash();
            rectTransform.localScale = startScale;
            // From() grows from startScale + scaleDelta back to startScale on unscaled time, so it
            // plays independent of the game's time scale.
            rectTransform.DOScale(rectTransform.localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
        }
        sellButton.Init(currentTower);
        degradeButton.Init(currentTower);
        towerBaseImage.sprite = towerFillImage.sprite = currentTower.TowerData.iconSprite;
        UpdateHealth();
        towerNameTMP.text = currentTower.GetNameText();

        DestroyElements();
        foreach (var normalElement in Singleton<ConstManager>.Instance.towerConstConfig.normalElementConfigs)
        {
            // A normal stat is listed only if it is marked visual and its current value differs
            // from the configured default. The row shows the base data value and the current value
            // minus the base, so base 10 and current 12.5 give "10 + 2.5". reduceIsGood flips the
            // color.
            if (normalElement.visual &&
                currentTower.GetNormalElementValue(normalElement.normalElementType) != normalElement.defaultValue)
            {
                DisplayElement(normalElement.icon, normalElement.spriteColor,normalElement.nameKey, normalElement.describeKey,
                    currentTower.TowerData.GetNormalElementValueData(normalElement.normalElementType),
                    currentTower.GetNormalElementValue(normalElement.normalElementType) 
                    - currentTower.TowerData.GetNormalElementValueData(normalElement.normalElementType),
                    normalElement.reduceIsGood,false);
            }
        }

        foreach (var specialElement in Singleton<ConstManager>.Instance.towerConstConfig.specialElementConfigs)
        {
            // Special stats also require that the tower has the stat at all before it is compared
            // with the default.
            if (specialElement.visual && currentTower.HasSpecialElementValue(specialElement.specialElementType) &&
                currentTower.GetSpecialElementValue(specialElement.specialElementType) != specialElement.defaultValue)
            {
                DisplayElement(specialElement.icon, specialElement.spriteColor, specialElement.nameKey, specialElement.describeKey,
                    currentTower.TowerData.GetSpecialElementValueData(specialElement.specialElementType),
                    currentTower.GetSpecialElementValue(specialElement.specialElementType) 
                    - currentTower.TowerData.GetSpecialElementValueData(specialElement.specialElementType),
                    specialElement.reduceIsGood,false);
            }
        }

        // The first upgrade entry describes the tower itself, followed by one entry per upgrade in
        // HistoryUpgradeList order.
        GameObject playerGift = Instantiate(upgradePrefab, upgradeParent);
        playerGift.GetComponent<HistoryUpgradeInfo>().Init(
            currentTower.TowerData.iconSprite,
            currentTower.GetNameText(),
            Singleton<ConstManager>.Instance.MakeListInfoText(currentTower.GetDescText()));
        currentUpgrade.Add(playerGift);
        foreach (var upgrade in currentTower.HistoryUpgradeList)
        {
            var upgradeInfo = Instantiate(upgradePrefab, upgradeParent);
            upgradeInfo.GetComponent<HistoryUpgradeInfo>().Init(upgrade.iconImage, upgrade.GetNameText(),
                upgrade.CreateNoRateDescribeString());
            currentUpgrade.Add(upgradeInfo);
        }
    }

    public void DestroyElements()
    {
        foreach (var each in currentElement)
        {
            Destroy(each);
        }

        currentElement.Clear();
        foreach (var each in currentUpgrade)
        {
            Destroy(each);
        }

        currentUpgrade.Clear();
    }

    public void DisplayElement(Sprite icon,Color iconColor,string name, string describe, float leftNumber, float rightNumber, bool reverse = false, bool mul = false)
    {
        // Rounding to two decimals keeps float noise out of the text: 1.23456 becomes 1.23, and a
        // difference of 0.0001 becomes 0 and shows no modifier.
        leftNumber = Mathf.Round(leftNumber * 100f) / 100f;
        rightNumber = Mathf.Round(rightNumber * 100f) / 100f;
        GameObject normalElement = Instantiate(elementPrefab, elementParent);
        normalElement.GetComponent<TowerElementInfo>().Init(icon,iconColor,name,describe, leftNumber, rightNumber, reverse, mul);
        currentElement.Add(normalElement);
    }
}
