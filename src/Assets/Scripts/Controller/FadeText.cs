/*
 * Plays queued messages one at a time on a TextMeshPro label by fading its CanvasGroup. AddFade
 * enqueues an entry and starts playback when idle. SetNextFade dequeues the next entry, fades in
 * after its delay, holds, fades out, then calls itself until the queue is empty. ClearFade drops
 * pending entries and stops the current tweens.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.Serialization;

public class TextFadeInfo
{
    public string text;//消息文本
    public float fadeInTime;//淡入时间
    public float duration;//持续时间
    public float fadeOutTime;//淡出时间
    public float delay;//延时，淡入前等待的时间

    public TextFadeInfo(string text, float fadeInTime, float duration, float fadeOutTime, float delay)
    {
        this.text = text;
        this.fadeInTime = fadeInTime;
        this.duration = duration;
        this.fadeOutTime = fadeOutTime;
        this.delay = delay;
    }
     
}


public class FadeText : MonoBehaviour
{
    private Queue<TextFadeInfo> fadeInfos = new Queue<TextFadeInfo>();//淡出动画队列
    [SerializeField] private bool isFading;//当前是否正在播放
    private TextMeshProUGUI textMeshProUGUI;
    private CanvasGroup canvasGroup;
    public void Awake()
    {
        textMeshProUGUI = GetComponent<TextMeshProUGUI>();
        canvasGroup = GetComponent<CanvasGroup>();
        ResetColor();
    }

    public void ResetColor()
    {
        canvasGroup.alpha = 0;
    }
    
    //从时间队列中获取下一条信息进行插入
    public void SetNextFade()
    {
        if (fadeInfos.Count == 0)
        {
            isFading = false;
            //当事件队列为空时将动画结束 并杀掉已有动画
            DOTween.Kill(textMeshProUGUI);
            return;
        }
        isFading = true;
        var fadeInfo = fadeInfos.Dequeue();
        //设置新文本
        textMeshProUGUI.text = fadeInfo.text;
        //重置透明度
        ResetColor();
        // The hold is the fade-out's SetDelay. With delay 0.5, fadeInTime 1, duration 2 and
        // fadeOutTime 1, one message lasts 4.5 seconds before the next starts.
        canvasGroup.DOFade(1.0f, fadeInfo.fadeInTime).SetEase(Ease.Linear).SetUpdate(true).SetDelay(fadeInfo.delay).OnComplete((() =>
        {
            //淡入结束后 坚持一段时间再淡出
            canvasGroup.DOFade(0f, fadeInfo.fadeOutTime).SetEase(Ease.Linear).SetUpdate(true)
                .SetDelay(fadeInfo.duration).OnComplete((() =>
                {
                    //淡出结束后 播放下一条
                    SetNextFade();//递归调用 重复执行下一个
                }));
        }));
    }
    //插入动画
    public void AddFade(string text, float fadeInTime, float duration, float fadeOutTime, float delay = 0)
    {
        var fadeInfo = new TextFadeInfo(text, fadeInTime, duration, fadeOutTime, delay);
        fadeInfos.Enqueue(fadeInfo);
        // isFading stays true across the whole recursive chain, so messages added mid-play wait in
        // the queue.
        if (!isFading)
        {
            //如果当前动画为空 则直接播放动画
            SetNextFade();
        }
    }

    public void ClearFade()
    {
        //清空队列 重置动画
        fadeInfos.Clear();
        isFading = false;
        // Killing the tweens discards their OnComplete callbacks, so the chain does not resume.
        canvasGroup.DOKill();
        ResetColor();
    }
}
