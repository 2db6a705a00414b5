/*
 * Plays screen-wide effects. Flash and fade tween CanvasGroup alpha with DOTween set to
 * independent update, so they run at any Time.timeScale. Shake and tone are passed on to
 * CameraController. Each weather call picks one particle system of a kind by its level index. A
 * new flash or fade kills the running tween on the same group first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 屏幕特效：闪屏、震屏、淡入淡出、色调与天气粒子
/// </summary>
public class ScreenVFXManager : Singleton<ScreenVFXManager>
{
    [Header("闪屏")]
    public Image flashImage;
    public CanvasGroup flashGroup;
    public Color defaultFlashColor;
    public Color defaultFlashColorLight;
    public Color defaultFlashColorVeryLight;
    [Header("淡入淡出")]
    public Image fadeImage;
    public CanvasGroup fadeGroup;

    //屏幕闪一下颜色
    public void Flash(Color color, float duration = 0.06f)
    {
        flashImage.color = color;
        // Killing the running tween lets a flash during another flash restart from full alpha.
        flashGroup.DOKill();
        flashGroup.alpha = 1;
        // SetUpdate(true) makes the tween use unscaled time, so it still plays while the game is
        // paused.
        flashGroup.DOFade(0, duration).SetUpdate(true);
    }

    public void ShakeScreen(float duration, float strength)
    {
        Singleton<CameraController>.Instance.ShakeCamera(duration, strength);
    }

    public void SetTone(Vector3 tone, float duration)
    {
        Singleton<CameraController>.Instance.SetScreenTone(tone, duration);
    }

    //屏幕渐变为颜色
    public void FadeIn(Color color, float duration)
    {
        fadeImage.color = color;
        fadeGroup.DOKill();
        // Alpha is not reset, so the fade starts from the current alpha. From 0.5 it only tweens
        // the remaining half to 1.
        fadeGroup.DOFade(1, duration).SetUpdate(true);
    }

    //屏幕从颜色中渐显
    public void FadeOut(float duration)
    {
        fadeGroup.DOKill();
        fadeGroup.DOFade(0, duration).SetUpdate(true);
    }

    public void EnableSnow(int level)
    {
        SetWeather(Singleton<CameraController>.Instance.snowParticle, level);
    }

    public void DisableSnow()
    {
        SetWeather(Singleton<CameraController>.Instance.snowParticle, -1);
    }

    public void EnableWind(int level)
    {
        SetWeather(Singleton<CameraController>.Instance.windParticle, level);
    }

    public void DisableWind()
    {
        SetWeather(Singleton<CameraController>.Instance.windParticle, -1);
    }

    public void EnableStorm(int level)
    {
        SetWeather(Singleton<CameraController>.Instance.stormParticle, level);
    }

    public void DisableStorm()
    {
        SetWeather(Singleton<CameraController>.Instance.stormParticle, -1);
    }

    //只播放对应强度的天气粒子，-1时全部停止
    private void SetWeather(ParticleSystem[] particles, int level)
    {
        // level is used as an array index. With three systems, level 2 plays particles[2] and
        // stops the other two. -1, or any level outside the array, stops them all.
        for (int i = 0; i < particles.Length; i++)
        {
            if (i == level)
            {
                particles[i].Play();
            }
            else
            {
                particles[i].Stop();
            }
        }
    }
}
