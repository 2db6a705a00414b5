/*
 * Makes a UI element grow with a springy motion on hover and shrink back on exit, using DOTween
 * scale tweens. Awake records the starting scale. Each hover resets to that scale and kills
 * running tweens before growing by deltaScale, so repeated hovers don't build up. SetUpdate(true)
 * lets the tweens run regardless of Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShakeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IPointerClickHandler
{
    public Ease scaleEase = Ease.OutElastic;
    RectTransform rectTransform;
    Vector3 startScale;
    public Vector3 deltaScale = new Vector3(0.05f, 0.05f, 0);
    public float scaleDuration = 0.25f;

    public void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startScale = rectTransform.localScale;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        rectTransform.localScale = startScale;
        rectTransform.DOKill();
        rectTransform.DOScale(rectTransform.localScale + deltaScale, scaleDuration).SetUpdate(true).SetEase(scaleEase);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        rectTransform.DOScale(startScale, scaleDuration).SetUpdate(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
