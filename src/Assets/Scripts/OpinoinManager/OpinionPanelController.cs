/*
 * Settings panel that copies the values held by the OpinionManager singleton into dropdowns,
 * sliders and toggles, and sends each control change back to it. OpenPanel rebuilds every control
 * from OpinionManager through InitPanel before fading in. The Set* handlers write single settings
 * straight away, and ClosePanel fades out and then asks OpinionManager to save them. While the
 * level state is Fight or Preparation, the language and resolution dropdowns hold only the current
 * choice, and their setters return without changing anything. While the component is enabled, a
 * key whose name equals closeKey closes the panel.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OpinionPanelController : Singleton<OpinionPanelController>
{
    [Header("语言")]
    public TMP_Dropdown languageDropdown;

    /// <summary>
    /// Each entry pairs the label shown in the dropdown with the language value passed to
    /// OpinionManager.SetLanguage; the dropdown index is used directly as the list index.
    /// </summary>
    public List<DropdownData<string>> languageData;

    [Header("音量")]
    public Slider musicVolume;

    public Slider soundEffectVolume;
    public string closeKey = "Escape"; //关闭界面的按键
    public int mulRate = 5; //声音倍率

    [Header("分辨率")]
    public TMP_Dropdown resolutionDropdown;

    /// <summary>
    /// Resolutions as width/height pairs; InitPanel selects the entry equal to OpinionManager's
    /// Resolution_x and Resolution_y.
    /// </summary>
    public List<DropdownData<Vector2Int>> resolutionData;

    [Header("显示模式")]
    public Toggle windowToggle;

    public Toggle fullScreenToggle;

    [Header("特效")]
    public TMP_Dropdown particalDropdown;

    /// <summary>
    /// Entry texts are localization keys (CreateTexts is called with local true), and each value is
    /// compared against OpinionManager.ParticalLevelDelta.
    /// </summary>
    public List<DropdownData<int>> particalData;

    [Header("伤害数字")]

    public Toggle enableDamageNumberToggle;
    public Toggle disableDamagerNumberToggle;

    [Header("控制")]
    public Toggle enableAutoBorderMoveToggle;
    public Toggle disableAutoBorderMoveToggle;
    public TMP_Dropdown movementDropdown;
    /// <summary>
    /// As with particalData, texts are localization keys, and each value is compared against
    /// OpinionManager.MovementMode.
    /// </summary>
    public List<DropdownData<MouseMovementMode>> movementData;


    /// <summary>
    /// Keyboard events are subscribed only while the component is enabled, so a disabled panel
    /// ignores closeKey.
    /// </summary>
    public void OnEnable()
    {
        KeyBoardEventHander.KeyPressedEvent += OnKeyPressedEvent;
    }

    public void OnDisable()
    {
        KeyBoardEventHander.KeyPressedEvent -= OnKeyPressedEvent;
    }

    /// <summary>
    /// Returns one label per entry in list order, so dropdown indexes line up with the data list.
    /// With local true, each text is treated as a localization key and turned into the
    /// current-language string through the LocalizedString cast; otherwise the text is used as it
    /// is.
    /// </summary>
    public List<string> CreateTexts<T>(List<DropdownData<T>> datas, bool local = false)
    {
        List<string> texts = new List<string>();

        if (!local)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                texts.Add(datas[i].text);
            }
        }
        else
        {
            for (int i = 0; i < datas.Count; i++)
            {
                texts.Add((string)(LocalizedString)datas[i].text);
            }
        }

        return texts;
    }

    public void OnKeyPressedEvent(string keyName)
    {
        if (keyName == closeKey)
        {
            ClosePanel();
        }
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void OpenPanel()
    {
        // Controls are filled before the fade starts, so the panel appears already showing the
        // current values.
        InitPanel();
        GetComponent<FadePanel>().OpenPanel();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void ClosePanel()
    {
        GetComponent<FadePanel>().ClosePanel();
        // The setters have already applied each change; closing is where OpinionManager is asked
        // to save them.
        SaveChanges();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitPanel()
    {
        // Fight and Preparation both count as in-fight; SetLanguage and SetScreenResolution use
        // the same test as a guard.
        bool inFight = Singleton<LevelStateManager>.Instance.CurrentLevelState ==
            LevelState.Fight || Singleton<LevelStateManager>.Instance.CurrentLevelState ==
            LevelState.Preparation;

        #region 语言选项

        // Options are cleared first because InitPanel runs on every open and AddOptions appends to
        // the existing list.
        languageDropdown.ClearOptions();
        if (!inFight)
        {
            languageDropdown.AddOptions(CreateTexts(languageData));
        }
        else
        {
            List<string> texts = new List<string>();
            // Expects the current language to be present in languageData, since the found entry's
            // text is read directly.
            texts.Add(languageData.Find(n => n.value == Singleton<OpinionManager>.Instance.LanguageName).text);
            languageDropdown.AddOptions(texts);
        }


        // SetValueWithoutNotify selects the matching entry without raising the dropdown's
        // value-changed callback.
        for (int i = 0; i < languageData.Count; i++)
        {
            if (languageData[i].value == Singleton<OpinionManager>.Instance.LanguageName)
            {
                languageDropdown.SetValueWithoutNotify(i);
            }
        }

        #endregion 语言选项

        #region 音量选项
        // Stored volumes are scaled by mulRate; with mulRate 5, a stored value of -20 shows as -4
        // on the slider.
        musicVolume.value = Singleton<OpinionManager>.Instance.MusicVolume / mulRate;
        soundEffectVolume.value = Singleton<OpinionManager>.Instance.SoundEffectVolume / mulRate;
        #endregion 音量选项


        #region 分辨率选项
        resolutionDropdown.ClearOptions();
        if (!inFight)
        {
            resolutionDropdown.AddOptions(CreateTexts(resolutionData));
        }
        else
        {
            List<string> texts = new List<string>();
            texts.Add(resolutionData.Find(n => n.value.x == Singleton<OpinionManager>.Instance.Resolution_x &&
                n.value.y == Singleton<OpinionManager>.Instance.Resolution_y).text);
            resolutionDropdown.AddOptions(texts);
        }



        for (int i = 0; i < resolutionData.Count; i++)
        {
            if (resolutionData[i].value == new Vector2Int(Singleton<OpinionManager>.Instance.Resolution_x,
                Singleton<OpinionManager>.Instance.Resolution_y))
            {
                resolutionDropdown.SetValueWithoutNotify(i);
            }
        }

        #endregion 分辨率选项

        #region 显示模式选项
        // Only the matching toggle is switched on; a DisplayMode other than Window or FullScreen
        // leaves both toggles as they are.
        if (Singleton<OpinionManager>.Instance.DisplayMode == DisplayMode.Window)
        {
            windowToggle.isOn = true;
        }
        else if (Singleton<OpinionManager>.Instance.DisplayMode == DisplayMode.FullScreen)
        {
            fullScreenToggle.isOn = true;
        }
        #endregion 显示模式选项

        #region 特效选项
        // Particle and movement options are rebuilt by the same methods SetLanguage calls, because
        // their labels are localized.
        RefreshParticalDropDown();
        #endregion 特效选项

        #region 伤害数字
        if(Singleton<OpinionManager>.Instance.UseDamageNumber)
        {
            enableDamageNumberToggle.isOn = true;
        }
        else
        {
            disableDamagerNumberToggle.isOn = true;
        }
        #endregion 伤害数字

        #region 控制
        if (Singleton<OpinionManager>.Instance.AutoBorderMove)
        {
            enableAutoBorderMoveToggle.isOn = true;
        }
        else
        {
            disableAutoBorderMoveToggle.isOn = true;
        }

        RefreshMoveButtonDropDown();
        #endregion 控制
    }

    /// <summary>
    /// Rebuilds the localized particle-level labels and reselects the entry equal to
    /// ParticalLevelDelta; SetLanguage calls it again so the labels follow the new language.
    /// </summary>
    public void RefreshParticalDropDown()
    {
        particalDropdown.ClearOptions();
        particalDropdown.AddOptions(CreateTexts(particalData, true));

        for (int i = 0; i < particalData.Count; i++)
        {
            if (particalData[i].value == Singleton<OpinionManager>.Instance.ParticalLevelDelta)
            {
                particalDropdown.SetValueWithoutNotify(i);
            }
        }
    }

    /// <summary>
    /// Rebuilds the localized movement-mode labels and reselects the entry equal to
    /// OpinionManager.MovementMode.
    /// </summary>
    public void RefreshMoveButtonDropDown()
    {
        movementDropdown.ClearOptions();
        movementDropdown.AddOptions(CreateTexts(movementData, true));

        for (int i = 0; i < movementData.Count; i++)
        {
            if (movementData[i].value == Singleton<OpinionManager>.Instance.MovementMode)
            {
                movementDropdown.SetValueWithoutNotify(i);
            }
        }
    }

    public void SaveChanges()
    {
        Singleton<OpinionManager>.Instance.SaveSettings();
    }

    /// <summary>
    /// Uses the selected dropdown index as an index into languageData, then rebuilds the two
    /// dropdowns whose labels are translation keys. In Fight or Preparation it returns and leaves
    /// the setting unchanged.
    /// </summary>
    public void SetLanguage()
    {
        if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Fight ||
            Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Preparation)
        {
            return;
        }

        Singleton<OpinionManager>.Instance.SetLanguage(languageData[languageDropdown.value].value);
        RefreshParticalDropDown();
        RefreshMoveButtonDropDown();
    }

    public void SetMusicVolume()
    {
        // At or below -6.9 the stored value is -100 × mulRate (-500 with mulRate 5). Otherwise the
        // slider value is truncated toward zero before scaling: -3.7 becomes -3 and is stored as
        // -15.
        if (musicVolume.value <= -6.9)
        {
            Singleton<OpinionManager>.Instance.SetMusicVolume(-100 * mulRate);
        }
        else
        {
            Singleton<OpinionManager>.Instance.SetMusicVolume((int)musicVolume.value * mulRate);
        }
    }

    public void SetSoundEffectVolume()
    {
        // The -100 × mulRate value is used only when the slider reads exactly -7; any other value
        // is truncated and multiplied by mulRate.
        if (soundEffectVolume.value == -7)
        {
            Singleton<OpinionManager>.Instance.SetSoundEffectVolume(-100 * mulRate);
        }
        else
        {
            Singleton<OpinionManager>.Instance.SetSoundEffectVolume((int)soundEffectVolume.value * mulRate);
        }
        // Plays the pointer-enter UI sound after the change, so the new effect volume can be
        // heard.
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.UI,Singleton<AudioManager>.Instance.audioData.pointerEnter);
    }

    public void SetScreenResolution()
    {
        if (Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Fight ||
            Singleton<LevelStateManager>.Instance.CurrentLevelState == LevelState.Preparation)
        {
            return;
        }

        // The dropdown index selects the resolution entry, and its x and y are passed to
        // OpinionManager.
        Singleton<OpinionManager>.Instance.SetScreenResolution(resolutionData[resolutionDropdown.value].value.x,
            resolutionData[resolutionDropdown.value].value.y);
    }

    /// <summary>
    /// 设置显示模式
    /// </summary>
    public void SetDisplayMode()
    {
        // FullScreen is checked first, so it wins when both toggles are on; when neither is on,
        // nothing is set.
        if(fullScreenToggle.isOn)
        {
            Singleton<OpinionManager>.Instance.SetDisplayMode(DisplayMode.FullScreen);
        }
        else if(windowToggle.isOn)
        {
            Singleton<OpinionManager>.Instance.SetDisplayMode(DisplayMode.Window);
        }
    }

    public void SetParticalDecrease()
    {
        // The index maps directly into particalData, matching the options built in
        // RefreshParticalDropDown.
        Singleton<OpinionManager>.Instance.SetParticalDecrease(particalData[particalDropdown.value].value);
    }

    public void SetDamageNumber()
    {
        // The setting follows the state of the enable toggle alone.
        Singleton<OpinionManager>.Instance.SetDamageNumber(enableDamageNumberToggle.isOn);
    }

    public void SetAutoBorderMove()
    {
        Singleton<OpinionManager>.Instance.SetAutoBorderMove(enableAutoBorderMoveToggle.isOn);
    }

    public void SetMovementMode()
    {
        Singleton<OpinionManager>.Instance.SetMovementMode(movementData[movementDropdown.value].value);
    }
}

/// <summary>
/// Pairs a dropdown label with the value it stands for; it is serializable so lists of it can be
/// edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class DropdownData<T>
{
    public string text;
    public T value;
}
