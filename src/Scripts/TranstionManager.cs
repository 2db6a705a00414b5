/*
 * Switches scenes behind an overlay. It fades to opaque, waits the same time in real seconds and
 * loads the scene by build index. After one frame it starts fading back. SetTranstion returns the
 * Coroutine so callers can yield on it. That coroutine ends when the fade back starts, not when it
 * finishes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景过渡：淡出，加载场景，淡入
/// </summary>
public class TranstionManager : Singleton<TranstionManager>
{
    [Header("过渡")]
    public CanvasGroup transtionGroup;
    public float fadeDuration = 0.5f;

    public Coroutine SetTranstion(int sceneIndex)
    {
        return StartCoroutine(Transtion(sceneIndex));
    }

    private IEnumerator Transtion(int sceneIndex)
    {
        transtionGroup.DOKill();
        transtionGroup.DOFade(1, fadeDuration).SetUpdate(true);
        // Real-time wait to match the unscaled tween, so a paused game still changes scene.
        yield return new WaitForSecondsRealtime(fadeDuration);
        SceneManager.LoadScene(sceneIndex);
        //等待新场景的物体初始化
        yield return null;
        transtionGroup.DOFade(0, fadeDuration).SetUpdate(true);
    }
}
