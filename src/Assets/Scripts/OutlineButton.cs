/*
 * Drives a UI Outline's color and thickness from pointer events. Hovering switches to stayColor
 * with a staySize outline, pressing switches to clickColor, and leaving returns to normalColor at
 * normalSize. The two flags let enter/exit and down/up work together: a press dragged off the
 * button keeps the click color until release, and on release the pointer's position picks between
 * the hover look and the normal look.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Outline))]
public class OutlineButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
{
    Outline outline;
    bool cursorStay = false;
    bool curosrDown = false;

    public Color normalColor = new Color(87 / 255f, 87 / 255f, 87 / 255f);
    public Color stayColor = new Color(225 / 255f, 225 / 255f, 225 / 255f);
    public Color clickColor = new Color(225 / 255f, 225 / 255f, 0);

    public float normalSize = 1;
    public float staySize = 5;

    public void Awake()
    {
        outline = GetComponent<Outline>();
        outline.effectColor = normalColor;
        outline.effectDistance = new Vector2(normalSize, normalSize);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        cursorStay = true;
        outline.effectColor = stayColor;
        outline.effectDistance = new Vector2(staySize, staySize);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        cursorStay = false;
        // While the button is pressed the click look is kept; OnPointerUp restores the normal look
        // after release.
        if(!curosrDown)
        {
            outline.effectColor = normalColor;
            outline.effectDistance = new Vector2(normalSize, normalSize);
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        curosrDown = true;
        outline.effectColor = clickColor;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        curosrDown = false;
        if(!cursorStay)
        {
            outline.effectColor = normalColor;
            outline.effectDistance = new Vector2(normalSize, normalSize);
        }
        else
        {
            outline.effectColor = stayColor;
        }

    }
}
