/*
 * On Start, fades in the main menu background music as a loop through AudioManager, with a fade
 * argument of 4.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenuUI : MonoBehaviour
{
    public void Start()
    {
        Singleton<AudioManager>.Instance.FadeInLoopMusic(AudioType.BGM, Singleton<AudioManager>.Instance.audioData.mainMenuBGM, 4f);
    }
}
