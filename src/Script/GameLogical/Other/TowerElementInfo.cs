/*
 * Fills one stat row with an icon, a tooltip via Describe, and a text showing the base value
 * followed by a colored modifier that reads green when the change helps and red when it hurts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TowerElementInfo : MonoBehaviour
{
    public Image elementImage;
    public TextMeshProUGUI leftText;
    /// <summary>
    /// With mul false, rightNumber is an additive change: left 10 with right 2.5 gives "10 + 2.5",
    /// and right -3 gives "10 - 3". With mul true it is a factor where 1 means no change. reverse
    /// swaps green and red for stats where a lower value is better.
    /// </summary>
    public void Init(Sprite elementSprite,Color spriteColor, string elementName,string elementDescribe, float leftNumber, float rightNumber, bool reverse, bool mul)
    {
        elementImage.sprite = elementSprite;
        elementImage.color = spriteColor;
        GetComponent<Describe>().Init(elementName, elementDescribe);
        string left = leftNumber.ToString();
        string right = string.Empty;
        // Stays white when there is no modifier, so the color tag then wraps an empty string.
        Color specialColor = Color.white;
        if (!mul)
        {
            if (rightNumber == 0f)
            {
                right = string.Empty;
            }
            else if (rightNumber > 0f)
            {
                right = " + " + rightNumber.ToString();
                if (!reverse)
                {
                    specialColor = Singleton<ConstManager>.Instance.UIGreen;
                }
                else
                {
                    specialColor = Singleton<ConstManager>.Instance.UIRed;
                }
            }
            else if (rightNumber < 0f)
            {
                right = " - " + (-rightNumber).ToString();
                if (!reverse)
                {
                    specialColor = Singleton<ConstManager>.Instance.UIRed;
                }
                else
                {
                    specialColor = Singleton<ConstManager>.Instance.UIGreen;
                }
            }
        }
        else
        {
            // Approximately tolerates float error, so a factor like 1.0000001 counts as no change.
            if (Mathf.Approximately(rightNumber, 1f))
            {
                right = string.Empty;
            }
            else if (rightNumber > 1f)
            {
                right = " * " + rightNumber.ToString();
                if (!reverse)
                {
                    specialColor = Singleton<ConstManager>.Instance.UIGreen;
                }
                else
                {
                    specialColor = Singleton<ConstManager>.Instance.UIRed;
                }
            }
            else if (rightNumber < 1f)
            {
                right = " * " + rightNumber.ToString();
                if (!reverse)
                {
                    specialColor = Singleton<ConstManager>.Instance.UIRed;
                }
                else
                {
                    specialColor = Singleton<ConstManager>.Instance.UIGreen;
                }
            }
        }
        // ToHtmlStringRGBA yields hex digits without '#', so the prefix is added here to form a
        // TextMeshPro rich-text color tag.
        leftText.text = left + "<color=#" + ColorUtility.ToHtmlStringRGBA(specialColor) + ">" + right + "</color>";
    }
}
