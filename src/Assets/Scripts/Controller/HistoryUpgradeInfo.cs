/*
 * Icon for a past upgrade. Init sets the sprite and stores the title and description. Hovering
 * shows the selection line and opens the description panel with onlyText true, so the stored
 * strings appear exactly as given.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HistoryUpgradeInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image upgradeImage;
    public Image selectLineImage;
    private string titleText;
    private string describeText;
    public void Init(Sprite upgradeSprite, string upgradeTitle, string upgradeDescribe)
    {
        upgradeImage.sprite = upgradeSprite;
        titleText = upgradeTitle;
        describeText = upgradeDescribe;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        selectLineImage.gameObject.SetActive(true);
        CursorEventHander.CallDescribePanelEnableEvent(this.gameObject, titleText, describeText,true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        selectLineImage.gameObject.SetActive(false);
        CursorEventHander.CallDescribePanelDisableEvent();
    }
}
