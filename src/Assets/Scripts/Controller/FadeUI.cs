/*
 * Drives three full-screen overlay images, each faded through its own CanvasGroup: a colour fade,
 * a one-shot flash and a start-up splash. Awake hides all three. FadeIn and FadeOut tween the fade
 * overlay on unscaled time, and GameStartFadeAnime chains the overlay with the splash into the
 * opening sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeUI: MonoBehaviour
{
    public Image fadeUI;
    public Image flashUI;
    public Image fairyUI;
     CanvasGroup fadeGroup;
     CanvasGroup flashGroup;
    CanvasGroup fairyGroup;
    
    public void Awake()
    {
        fadeGroup = fadeUI.GetComponent<CanvasGroup>();
        flashGroup = flashUI.GetComponent<CanvasGroup>();
        fairyGroup = fairyUI.GetComponent<CanvasGroup>();
        fadeGroup.alpha = 0;
        flashGroup.alpha = 0;
        fairyGroup.alpha = 0;
    }

    public void FadeIn(Color color, float duration)
    {
        if(!fadeUI.gameObject.activeSelf)
            fadeUI.gameObject.SetActive(true);
        fadeUI.color = color;
        fadeGroup.alpha = 0;
        // Killing earlier tweens keeps a running FadeOut from later deactivating the overlay that
        // FadeIn has just shown.
        DOTween.Kill(fadeGroup);
        fadeGroup.DOFade(1f, duration).SetEase(Ease.Linear).SetUpdate(true);
    }

    public void FadeOut(float duration)
    {
        if(!fadeUI.gameObject.activeSelf)
            fadeUI.gameObject.SetActive(true);
        fadeGroup.alpha = 1;
        DOTween.Kill(fadeGroup);
        fadeGroup.DOFade(0f, duration).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
        {
            fadeUI.gameObject.SetActive(false);
        });
    }
    
    public void Flash(Color color,float fadeOutDuration)
    {
        if(!flashUI.gameObject.activeSelf)
            flashUI.gameObject.SetActive(true);
        DOTween.Kill(flashGroup);
        flashUI.color = color;
        flashGroup.alpha = 1;
        flashGroup.DOFade(0f, fadeOutDuration).SetEase(Ease.Linear).SetUpdate(true);
    }

    /// <summary>
    /// 游戏开始的动画
    /// </summary>
    /// <returns></returns>
    public IEnumerator GameStartFadeAnime()
    {
        // Timeline: black at once, then 1 s; the splash path adds 1 s, a 2 s hold with a 0.3 s
        // fade-in, and a 1 s fade-out. The black therefore starts clearing at 5 s, or at 1 s with
        // useFastAnime. These waits use scaled time.
        FadeIn(Color.black, 0f);
        //等待1秒 确保初始化动画结束
        yield return new WaitForSeconds(1f);
        //fairy进入动画
        if (!GameManager.Instance.useFastAnime)
        {
            yield return new WaitForSeconds(1f);
            fairyGroup.gameObject.SetActive(true);
            fairyGroup.alpha = 0;
            fairyGroup.DOFade(1, 0.3f).SetEase(Ease.Linear);
            // From() starts the splash 0.05 larger on x and y, and it springs back to its set
            // scale with an elastic ease.
            fairyGroup.GetComponent<RectTransform>().DOScale(fairyGroup.GetComponent<RectTransform>().localScale + new Vector3(0.05f,0.05f), 0.6f).SetEase(Ease.OutElastic).From();
            yield return new WaitForSeconds(2f);
            fairyGroup.DOFade(0, 1f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(1f);
        }
        FadeOut(1f);
        fairyGroup.gameObject.SetActive(false);
    }
    
}
