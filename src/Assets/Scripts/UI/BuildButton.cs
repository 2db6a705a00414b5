/*
 * Drives one build-menu button for a single tower prefab. Init reads the prefab's Tower component
 * to fill in the icon, tech-level colour, scaled cost, name and shortcut label, and it must run
 * before the first Update, which reads tower. Each frame Update counts the cooldown down,
 * refreshes the remaining-build counter and calls CheckCondition, which decides whether the button
 * is interactable. A pointer-down or a matching shortcut key selects the button and raises the
 * click-build event with the prefab. OnExitBuildModeEvent later clears the selection and starts
 * the cooldown if a tower was built.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;
using DG.Tweening;

public class BuildButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerDownHandler
{
    /// <summary>
    /// Set to true while this button is the active build choice. OnButtonClicked reads this backing
    /// field directly rather than the property.
    /// </summary>
    bool isSelected;
    public bool IsSelected
    {
        get => isSelected; set => isSelected = value;
    }

    [Header("相关物体组件")]
    public Button button;

    public Image iconImage;
    public TextMeshProUGUI costTextMeshPro;
    public Image techLevelImage;

    public TextMeshProUGUI shortCutTMP;
    public TextMeshProUGUI nameTMP;

    public Image selectLineImage;
    public Sprite selectLine1;
    public Sprite selectLine2;

    public Image cdImage;
    public TextMeshProUGUI buildCountTMP;
    public Color enoughBuildCountColor;
    public Color noneBuildCountColor;

    GameObject buildTowerPrefab;
    Tower tower;
    public Tower Tower
    {
        get => tower; set => tower = value;
    }
    public GameObject BuildTowerPrefab
    {
        get => buildTowerPrefab; set => buildTowerPrefab = value;
    }
    string titleText;
    string describeText;

    /// <summary>
    /// cdTimeTotal is the full length of the current cooldown and cdTime is the seconds left in it.
    /// While cdTime is above zero, CheckCondition keeps the button disabled.
    /// </summary>
    float cdTimeTotal;
    float cdTime;
    /// <summary>
    /// Holds the key name exactly as passed to Init, before the Alpha/Minus/Equals replacements, so
    /// it can be compared with the raw names that OnKeyPressedEvent receives.
    /// </summary>
    string shortcutKey;

    /// <summary>
    /// Stays false until the first CheckCondition finishes, so the first enabling of the button
    /// (during Init) plays no scale pop.
    /// </summary>
    bool firstCheck;

    [Header("动画相关")]
    public RectTransform rectTransform;
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;
    /// <summary>
    /// Captured once in Awake. ScaleButton resets to it before each tween, so interrupted tweens do
    /// not leave the button growing.
    /// </summary>
    Vector3 startScale;

    private void Awake()
    {
        button = GetComponent<Button>();
        startScale = rectTransform.localScale;
    }

    private void Update()
    {
        // The fill is remaining over total: with a 10 s cooldown and 2.5 s left, it is 0.25. Once
        // the timer crosses zero, RefreshCoolDown hides the overlay and rechecks with a flash.
        if (cdTime > 0)
        {
            cdImage.fillAmount = cdTime / cdTimeTotal;
            cdTime -= Time.deltaTime;
            if (cdTime <= 0)
            {
                RefreshCoolDown();
            }
        }

        // Shows the build limit minus the towers already placed, clamped at zero: a limit of 3
        // with 1 built gives "x2".
        buildCountTMP.text = "x" + Mathf.Max(tower.TowerData.maxBuildCount - Singleton<MapTowerManager>.Instance.GetTowerCount(tower.TowerData.towerName), 0);
        // A limit of -1 or the global unlimited flag makes the counter fully transparent instead
        // of showing the clamped "x0".
        if (tower.TowerData.maxBuildCount == -1 || Singleton<GameManager>.Instance .unlimitedTower)
        {
            buildCountTMP.color = new Color(0, 0, 0, 0);
        }
        else if (tower.TowerData.maxBuildCount - Singleton<MapTowerManager>.Instance.GetTowerCount(tower.TowerData.towerName) > 0)
        {
            buildCountTMP.color = enoughBuildCountColor;
        }
        else
        {
            buildCountTMP.color = noneBuildCountColor;
        }


        // Rechecked every frame so that interactable follows changes in money, tech level, level
        // state and tower count.
        CheckCondition();
    }

    /// <summary>
    /// Mirrors OnPointerDown, but it is driven by the shortcut key name.
    /// </summary>
    public void OnKeyPressedEvent(string keyName)
    {
        if (keyName == shortcutKey)
        {
            if (button.interactable)
            {
                OnButtonClicked();
            }
            else
            {
                OnButtonFailedClicked();
            }
        }
    }

    /// <summary>
    /// Only the selected button reacts. It plays the pop, drops its highlight and, if a tower was
    /// actually built, starts its cooldown.
    /// </summary>
    public void OnExitBuildModeEvent(bool hasbuild)
    {
        CheckCondition();
        if (IsSelected)
        {
            ScaleButton();

            IsSelected = false;
            selectLineImage.gameObject.SetActive(false);
            if (hasbuild)
            {
                SetCooldown();
            }
        }
    }

    /// <summary>
    /// Must be called before the first Update, because Update and CheckCondition dereference tower.
    /// </summary>
    public void Init(GameObject towerPrefab, string shortcutKey)
    {
        buildTowerPrefab = towerPrefab;
        this.Tower = towerPrefab.GetComponent<Tower>();

        iconImage.sprite = Tower.TowerData.iconSprite;
        techLevelImage.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerTechLevelColor[towerPrefab.GetComponent<Tower>().TowerData.techLevel];
        // The cost is truncated to an int after applying the rate: 125 × 0.9 = 112.5 shows as 112.
        // CheckCondition uses the same formula for its money test.
        costTextMeshPro.text = ((int)(Tower.TowerData.buildCost * Singleton<LevelBuffManager>.Instance.moneyCostRate)).ToString();

        titleText = Tower.GetNameText();
        describeText = Tower.GetDescText();
        nameTMP.text = Tower.GetNameText();

        this.shortcutKey = shortcutKey;
        if (tower.TowerData.maxBuildCount == -1 || Singleton<GameManager>.Instance.unlimitedTower)
        {
            buildCountTMP.color = new Color(0, 0, 0, 0);
        }
        // These replacements change only the parameter and the label, for example "Alpha1" becomes
        // "1" and "Equals" becomes "=". The field set above keeps the raw name.
        shortCutTMP.text = shortcutKey = shortcutKey.Replace("Alpha", string.Empty);
        shortCutTMP.text = shortcutKey = shortcutKey.Replace("Minus", "-");
        shortCutTMP.text = shortcutKey = shortcutKey.Replace("Equals", "=");

        CheckCondition();
    }

    /// <summary>
    /// Ends the cooldown and passes flash=true, so the button flashes if this makes it interactable
    /// again.
    /// </summary>
    public void RefreshCoolDown()
    {
        cdTime = 0;
        cdImage.gameObject.SetActive(false);
        CheckCondition(true);
    }

    public void SetCooldown()
    {
        // No cooldown is applied in the Preparation state, at a zero CD rate, or under the wudi
        // flag. The button just flashes instead.
        if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Preparation || Singleton<LevelBuffManager>.Instance.towerCDRate == 0 || Singleton<GameManager>.Instance.wudi)
        {
            GetComponent<FlashImage>().Flash();
            return;
        }

        // For example, a coolDownTime of 20 with a rate of 0.5 gives a 10 s cooldown.
        cdTimeTotal = Tower.TowerData.coolDownTime * Singleton<LevelBuffManager>.Instance.towerCDRate;
        cdTime = cdTimeTotal;
        cdImage.gameObject.SetActive(true);
        button.interactable = false;
    }

    /// <summary>
    /// The cost colour depends only on money. Enabling the button additionally needs no active
    /// cooldown, enough tech level, permission to build in Preparation when in that state, and room
    /// under the build limit.
    /// </summary>
    public void CheckCondition(bool flash = false)
    {
        if (Singleton<LevelDataManager>.Instance.Money >= (int)(Tower.TowerData.buildCost * Singleton<LevelBuffManager>.Instance.moneyCostRate))
        {
            bool canBuild = cdTime <= 0 && Tower.TowerData.techLevel <= Singleton<LevelDataManager>.Instance.TechLevel
                && ((Singleton<LevelStateManager>.Instance.CurrentLevelState != LevelState.Preparation) || (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Preparation && Tower.TowerData.buildInPrepare))
                && (tower.TowerData.maxBuildCount == -1 || Singleton<GameManager>.Instance.unlimitedTower || tower.TowerData.maxBuildCount > Singleton<MapTowerManager>.Instance.GetTowerCount(tower.TowerData.towerName));

            if (canBuild)
            {
                // The pop and flash play only on a transition from disabled to enabled, and the
                // pop is skipped on the very first check.
                if (!button.interactable)
                {
                    if (!firstCheck)
                    {
                        ScaleButton();
                    }
                    if (flash)
                    {
                        GetComponent<FlashImage>().Flash();
                    }
                }
                button.interactable = true;
            }
            else
            {
                button.interactable = false;
            }
            costTextMeshPro.color = Singleton<ConstManager>.Instance.UIGreen;
        }
        else
        {
            button.interactable = false;
            costTextMeshPro.color = Singleton<ConstManager>.Instance.UIRed;
        }

        if (!firstCheck)
        {
            firstCheck = true;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!IsSelected)
        {
            // Hovering shows the describe panel with the shortcut label appended in grey. This is
            // skipped while the button is selected so the selected highlight stays.
            CursorEventHander.CallDescribePanelEnableEvent(gameObject, titleText + "<color=#A1A1A1FF><size=20>(" + shortCutTMP.text + ")</size></color>", Singleton<ConstManager>.Instance.MakeListInfoText(describeText), true);
            selectLineImage.gameObject.SetActive(true);
            selectLineImage.sprite = selectLine1;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CursorEventHander.CallDescribePanelDisableEvent();
        if (!IsSelected)
        {
            selectLineImage.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }
    /// <summary>
    /// Selection fires on pointer down. OnPointerClick is left empty.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (button.interactable)
        {
            OnButtonClicked();
        }
        else
        {
            OnButtonFailedClicked();
        }
    }

    public void OnButtonClicked()
    {
        // A second press on the selected button raises exit-build-mode with false, so
        // OnExitBuildModeEvent, if it receives it, starts no cooldown.
        if (isSelected)
        {
            CursorEventHander.CallExitBuildModeEvent(false);
        }
        else
        {
            ScaleButton();
            selectLineImage.gameObject.SetActive(true);
            selectLineImage.sprite = selectLine2;
            // Hides the hover panel, because the button is now selected rather than hovered.
            CursorEventHander.CallDescribePanelDisableEvent();
            CursorEventHander.CallClickBuildButtonEvent(buildTowerPrefab);
            IsSelected = true;
        }
    }
    public void OnButtonFailedClicked()
    {

    }

    public void DestorySelf()
    {
        button.interactable = false;
        Destroy(gameObject);
    }


    /// <summary>
    /// From() makes the tween start at startScale plus scaleDelta and shrink back to startScale.
    /// SetUpdate(true) runs it on unscaled time, so it still plays while the game is paused.
    /// </summary>
    public void ScaleButton()
    {
        rectTransform.localScale = startScale;
        rectTransform.DOKill();
        rectTransform.DOScale(rectTransform.localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
    }
}
