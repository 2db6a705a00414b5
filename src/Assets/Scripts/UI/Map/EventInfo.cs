/*
 * Fills an event entry with its icon and Describe keys, tints the icon with removeColor when
 * removeBuff is set, and sets its scale to 1 on x and y with z at 0.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EventInfo : MonoBehaviour
{
    public Describe describe;
    public Image image;
    public Color normalColor;
    public Color removeColor;
    public void Init(Sprite sprite,string titleKey,string describeKey,bool removeBuff=false)
    {
        image.sprite = sprite;
        describe.titleTextKey = titleKey;
        describe.describeTextKey = describeKey;
        
        image.color = removeBuff ? removeColor : normalColor;

        GetComponent<RectTransform>().localScale = new Vector3(1, 1, 0);
    }
}
