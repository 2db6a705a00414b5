/*
 * Opens and closes a UI panel by fading its CanvasGroup and tweening its scale from a slightly
 * offset size back to the start scale. Every tween uses unscaled time, so it still runs when the
 * game's time scale is changed. Closing deactivates the panel and its shadow only when the scale
 * tween completes. Awake records the start scale, so it must run before either call.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class FadePanel : MonoBehaviour
{
    [Header("动画相关")]

    public Ease scaleEase = Ease.OutElastic;
    /// <summary>
    /// Subtracted from the start scale, so the default makes the tween begin 5% larger on x and y;
    /// for example, a scale of 1 starts at 1.05.
    /// </summary>
    public Vector3 deltaScale = new Vector3(-0.05f, -0.05f, 0);

    public float scaleDuration = 0.3f;
    public float fadeDuration = 0.2f;


    [Header("获取组件")]

    public RectTransform rectTransform;
    public RectTransform shadowPanel;

    private CanvasGroup canvasGroup;
    private Vector3 startScale;

    public void Awake()
    {
        startScale = rectTransform.localScale;
        canvasGroup = GetComponent<CanvasGroup>();

    }

    public void OpenPanel()
    {
        // Killing running tweens stops a close still in progress from completing and deactivating
        // the panel after it reopens.
        canvasGroup.DOKill();
        rectTransform.DOKill();
        rectTransform.gameObject.SetActive(true);
        shadowPanel.gameObject.SetActive(true);
        // The zero-duration fade snaps alpha to 0 before the fade-in begins.
        canvasGroup
            .DOFade(0, 0)//先将透明度调成0
            .SetUpdate(true);
        canvasGroup
            .DOFade(1, fadeDuration)
            .SetUpdate(true);
        rectTransform.localScale = startScale - deltaScale;
        rectTransform
            .DOScale(startScale, scaleDuration)
            .SetEase(scaleEase)
            .SetUpdate(true);

    }

    public void ClosePanel()
    {
        canvasGroup
            .DOFade(0, fadeDuration)
            .SetUpdate(true);
        // Close also jumps to the offset scale and tweens back to the start scale while fading
        // out, using the default ease.
        rectTransform.localScale = startScale - deltaScale;
        rectTransform
            .DOScale(startScale, scaleDuration)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                shadowPanel.gameObject.SetActive(false);
                rectTransform.gameObject.SetActive(false);
            });

    }
}
