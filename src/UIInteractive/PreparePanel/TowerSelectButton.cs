/*
 * A tower choice button in the prepare panel. Init fills in its icon, build cost, name colour by
 * tech level, localized name and description keys from a Tower. A pointer click reports the
 * tower's name and the button's interactable state to the PreparePanelController. Select and
 * CancelSelect switch the highlight line and interactable together, so the flag is false after
 * Select and true after CancelSelect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TowerSelectButton : MonoBehaviour,IPointerClickHandler
{
    [Header("相关物体组件")]
    private PreparePanelController preparePanelController;
    public Button button;
    public Image iconImage;
    public TMPro.TextMeshProUGUI costTextMeshPro;
    public TMPro.TextMeshProUGUI nameTMP;
    public TMPro.TextMeshProUGUI nameLocalizeTMP;
    public Image selectLineImage;
    public Describe describe;
    
    private Tower currentTower;
    public Tower CurrentTower { get => currentTower; set => currentTower = value; }
    public void CancelSelect()
    {
        selectLineImage.gameObject.SetActive(false);
        button.interactable = true;
    }
    public void Select()
    {
        selectLineImage.gameObject.SetActive(true);
        button.interactable = false;
    }
    public void Init(PreparePanelController preparePanelController,Tower tower)
    {
        this.preparePanelController = preparePanelController;
        CurrentTower = tower;
        iconImage.sprite = CurrentTower.TowerData.iconSprite;
        costTextMeshPro.text = CurrentTower.TowerData.buildCost.ToString();
        // techLevel is used directly as an index into TowerTechLevelColor2, so it must be a valid
        // index there.
        nameTMP.color = ConstManager.Instance.towerConstConfig.TowerTechLevelColor2[tower.TowerData.techLevel];

        nameLocalizeTMP.text = CurrentTower.GetNameText();
        describe.titleTextKey = CurrentTower.GetNameText();
        describe.describeTextKey = ConstManager.Instance.MakeListInfoText(CurrentTower.GetDescText());
    }
    public void OnClick()
    {
       
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Init must have run before any click, because preparePanelController and currentTower are
        // set only there.
        preparePanelController.ClickSelectTowerButton(currentTower.TowerData.towerName, button.interactable);
    }
}
