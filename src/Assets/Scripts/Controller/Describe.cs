/*
 * Hover trigger for the shared description panel. Entering sends this object and its two keys
 * through CursorEventHander, and leaving closes the panel. With onlyText set, the keys are shown
 * as literal text.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Describe : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string titleTextKey;
    public string describeTextKey;
    public bool onlyText;
    public void Init(string titleKey, string describeKey)
    {
        titleTextKey = titleKey;
        describeTextKey = describeKey;
    }
    
    public void OnPointerEnter(PointerEventData eventData = null)
    {
        CursorEventHander.CallDescribePanelEnableEvent(gameObject,titleTextKey,describeTextKey,onlyText);
    }

    public void OnPointerExit(PointerEventData eventData = null)
    {
        CursorEventHander.CallDescribePanelDisableEvent();
    }

}
