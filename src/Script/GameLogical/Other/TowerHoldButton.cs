/*
 * One slot in the prepare panel's list of held towers. SetNewTower fills it with a tower's icon,
 * name, tech-level color and tooltip keys. ClearTower returns it to an empty, unclickable state.
 * Clicks are forwarded to the PreparePanelController given by SetController, keyed by the slot
 * index from SetIndex, so both must be called before the slot is clicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static ConstManager;

public class TowerHoldButton : MonoBehaviour,IPointerClickHandler
{
    [Header("相关物体组件")]
    PreparePanelController preparePanelController;
    public Button button;
    public Button upButton;
    public Image iconImage;
    public Image selectImage;
    public Image techLevelImage;
    public TextMeshProUGUI nameTMP;
    public Describe describe;
    public TextMeshProUGUI shortCutTMP;
    public Tower CurrentTower
    {
        get
        {
            return currentTower;
        }
        set
        {
            currentTower = value;
        }
    }
    private Tower currentTower;

    private int buttonIndex;

    /// <summary>
    /// Every slot starts empty until a tower is assigned.
    /// </summary>
    public void Awake()
    {
        ClearTower();
    }
    
    public void SetController(PreparePanelController preparePanelController)
    {
        this.preparePanelController = preparePanelController;
    }

    /// <summary>
    /// Shortcut labels follow the keyboard's top row: indices 0-8 show 1-9, 9 shows "0", 10 shows
    /// "-" and 11 shows "="; a higher index leaves the label unchanged.
    /// </summary>
    public void SetIndex(int index)
    {
        if(index + 1 <= 9)
        {
            shortCutTMP.text = (index + 1).ToString();
        }
        if(index + 1 == 10)
        {
            shortCutTMP.text = "0";
        }
        if(index + 1 == 11)
        {
            shortCutTMP.text = "-";
        }
        if (index + 1 == 12)
        {
            shortCutTMP.text = "=";
        }
        buttonIndex = index;
        // The first slot has no slot above it, so its up button is disabled.
        if(index == 0)
        {
            upButton.interactable = false;
        }
        else
        {
            upButton.interactable = true;
        }
    }

    public void ClearTower()
    {
        iconImage.gameObject.SetActive(false);
        nameTMP.gameObject.SetActive(false);
        shortCutTMP.gameObject.SetActive(false);
        selectImage.gameObject.SetActive(true);
        button.interactable = false;
        techLevelImage.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerTechLevelColor2[0];
        // Calls the tooltip's pointer-exit handler before its keys are cleared, as if the pointer
        // had left the slot.
        describe.OnPointerExit(null);
        describe.titleTextKey = string.Empty;
        describe.describeTextKey = string.Empty;
        CurrentTower = null;
    }

    public void SetNewTower(Tower tower)
    {
        iconImage.gameObject.SetActive(true);
        nameTMP.gameObject.SetActive(true);
        shortCutTMP.gameObject.SetActive(true);
        selectImage.gameObject.SetActive(false);
        button.interactable = true;
        // Tech level indexes TowerTechLevelColor2 directly; index 0 is also the color ClearTower
        // uses for an empty slot.
        techLevelImage.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerTechLevelColor2[tower.TowerData.techLevel];
        CurrentTower = tower;
        iconImage.sprite = CurrentTower.TowerData.iconSprite;
        nameTMP.text = CurrentTower.GetNameText();
        describe.titleTextKey = CurrentTower.GetNameText();
        describe.describeTextKey = Singleton<ConstManager>.Instance.MakeListInfoText(CurrentTower.GetDescText());
    }

    public void OnClick()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Empty slots have a non-interactable button, so clicks on them are ignored.
        if (button.interactable)
        {
           
            // A right-click takes the same path as the up button; any other button selects this
            // slot.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                ClickUpButton();
            }
            else
            {
                preparePanelController.ClickHoldButton(buttonIndex);
            }
        }

    }

    public void ClickUpButton()
    {
        preparePanelController.OnClickHoldButtonUp(buttonIndex);
    }
}
