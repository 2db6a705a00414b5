/*
 * Flash shows the mask at full opacity, fades it to zero over flashDuration in unscaled time, and
 * then hides it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FlashImage : MonoBehaviour
{
    public CanvasGroup flashMask;
    public float flashDuration = 0.3f;
    public Ease flashEase = Ease.Linear;
    public void Flash()
    {
        flashMask.gameObject.SetActive(true);
        flashMask.alpha = 1;
        // Killing first stops an earlier fade's completion from hiding the mask during a newer
        // flash.
        flashMask.DOKill();
        flashMask
            .DOFade(0, flashDuration)
            .SetEase(flashEase)
            .SetUpdate(true)
            .OnComplete(()=> 
            {
                flashMask.gameObject.SetActive(false);
            });
    }
}
