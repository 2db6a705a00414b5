using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 音频管理：每种音频类型一个音源，经混音器分组输出，音量由设置面板调整
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    [Header("音频数据")]
    public AudioData_SO audioData;
    [Header("混音器分组")]
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup soundEffectGroup;

    private Dictionary<AudioType, AudioSource> audioSourceDict = new Dictionary<AudioType, AudioSource>();
    private Dictionary<AudioType, Coroutine> fadeDict = new Dictionary<AudioType, Coroutine>();

    protected override void Awake()
    {
        base.Awake();
        foreach (AudioType audioType in Enum.GetValues(typeof(AudioType)))
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.outputAudioMixerGroup = audioType == AudioType.BGM || audioType == AudioType.ME ? musicGroup : soundEffectGroup;
            audioSourceDict.Add(audioType, audioSource);
        }
    }

    //播放音效
    public void PlaySoundEffect(AudioType audioType, AudioClip audioClip)
    {
        audioSourceDict[audioType].PlayOneShot(audioClip);
    }

    //淡入循环音乐
    public void FadeInLoopMusic(AudioType audioType, AudioClip audioClip, float duration)
    {
        AudioSource audioSource = audioSourceDict[audioType];
        audioSource.clip = audioClip;
        audioSource.loop = true;
        audioSource.volume = 0;
        audioSource.Play();
        Fade(audioType, 1, duration);
    }

    //淡出循环音乐
    public void FadeOutLoopMusic(AudioType audioType, float duration)
    {
        Fade(audioType, 0, duration);
    }

    private void Fade(AudioType audioType, float targetVolume, float duration)
    {
        if (fadeDict.TryGetValue(audioType, out Coroutine coroutine))
        {
            StopCoroutine(coroutine);
        }
        fadeDict[audioType] = StartCoroutine(FadeVolume(audioSourceDict[audioType], targetVolume, duration));
    }

    private IEnumerator FadeVolume(AudioSource audioSource, float targetVolume, float duration)
    {
        float startVolume = audioSource.volume;
        for (float time = 0; time < duration; time += Time.unscaledDeltaTime)
        {
            audioSource.volume = Mathf.Lerp(startVolume, targetVolume, time / duration);
            yield return null;
        }
        audioSource.volume = targetVolume;
        if (targetVolume == 0)
        {
            audioSource.Stop();
        }
    }
}
