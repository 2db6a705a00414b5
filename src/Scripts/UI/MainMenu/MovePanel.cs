/*
 * Slides a UI element in from an offset point and back out, optionally fading its CanvasGroup,
 * using unscaled tweens. Awake records the start position and alpha, and both moves treat those as
 * the resting state, so the element must sit at its resting place when it wakes. When useEvent is
 * set, the level's enable and disable UI events trigger MoveIn and MoveOut.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

[RequireComponent(typeof(CanvasGroup))]
public class MovePanel : MonoBehaviour
{
    [Header("动画相关")]
    public Ease moveEase = Ease.OutCubic;
    public Ease fadeEase = Ease.Linear;
    /// <summary>
    /// Offset from the start position to the hidden point; for example, a start x of 0 with deltaX
    /// 300 slides in from x 300.
    /// </summary>
    public float deltaX;
    public float deltaY;
    public float moveDuration = 2f;
    public float fadeDuration = 1f;
    /// <summary>
    /// Only when this is set does either move change alpha or call onFadeComplete.
    /// </summary>
    public bool useFade;

    public bool useEvent;



    RectTransform rectTransform;
    CanvasGroup canvasGroup;
    float startLocalPosX;
    float startLocalPosY;
    float startFade;

    public void Awake()
    {


        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        startLocalPosX = rectTransform.localPosition.x;
        startLocalPosY = rectTransform.localPosition.y;
        startFade = canvasGroup.alpha;
    }
    /// <summary>
    /// useEvent is checked on both enable and disable to decide whether to hook the level UI
    /// events.
    /// </summary>
    public void OnEnable()
    {
        if (useEvent)
            LevelEventHander.EnableUIEvent += EnableUIEvent;
        if (useEvent)
            LevelEventHander.DisableUIEvent += DisableUIEvent;
    }
    public void OnDisable()
    {
        if (useEvent)
            LevelEventHander.EnableUIEvent -= EnableUIEvent;
        if (useEvent)
            LevelEventHander.DisableUIEvent -= DisableUIEvent;
    }
    public void EnableUIEvent(LevelData_SO levelData_SO)
    {
        MoveIn();
    }
    public void DisableUIEvent(bool isVictory)
    {
        MoveOut();
    }
    /// <summary>
    /// An argument of −1 means use the inspector duration. For example, MoveIn() moves over
    /// moveDuration 2 and fades over 1, while MoveIn(0.5f) moves over 0.5.
    /// </summary>
    public void MoveIn(float duration = -1, float fadeTime = -1, Action onFadeComplete = null)
    {
        rectTransform.DOKill();
        // Jumping to the hidden point first makes the slide start there regardless of where an
        // earlier tween stopped.
        rectTransform.localPosition = new Vector3(startLocalPosX + deltaX, startLocalPosY + deltaY, rectTransform.localPosition.z);
        rectTransform.DOLocalMoveX(startLocalPosX, duration == -1 ? moveDuration : duration).SetEase(moveEase).SetUpdate(true);
        rectTransform.DOLocalMoveY(startLocalPosY, duration == -1 ? moveDuration : duration).SetEase(moveEase).SetUpdate(true);
        if (useFade)
        {
            canvasGroup.DOKill();
            // Alpha restarts from 0 and returns to the recorded startFade, which may be less than
            // 1.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(startFade, fadeTime == -1 ? fadeDuration : fadeTime).SetEase(fadeEase).SetUpdate(true).OnComplete(()=>
            {
                onFadeComplete?.Invoke();
            });
        }
        
    }
    public void MoveOut(float duration = -1, float fadeTime = -1, Action onFadeComplete = null)
    {
        // Unlike MoveIn, this starts from the current position, so an interrupted slide-in
        // reverses from wherever it stopped.
        rectTransform.DOKill();
        rectTransform.DOLocalMoveX(startLocalPosX + deltaX, duration == -1 ? moveDuration : duration).SetEase(moveEase).SetUpdate(true);
        rectTransform.DOLocalMoveY(startLocalPosY + deltaY, duration == -1 ? moveDuration : duration).SetEase(moveEase).SetUpdate(true);
        if (useFade)
        {
            canvasGroup.DOKill();
            canvasGroup.DOFade(0, fadeTime == -1 ? fadeDuration : fadeTime).SetEase(fadeEase).SetUpdate(true).OnComplete(() =>
            {
                onFadeComplete?.Invoke();
            });
        }
        
    }
}
