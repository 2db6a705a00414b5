/*
 * Holds the player's system settings. On Start it loads them from the save named "Opinions" and
 * pushes each value to localization, the audio mixer, the screen or the camera through its
 * setters. When no save exists, the serialized startData is used instead, and afterwards the game
 * manager is asked to choose a language automatically. The setters change only the in-memory
 * values and never write to disk, so changes persist only when SaveSettings packs the current
 * properties into a new OpinionSaveData.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OpinionManager : Singleton<OpinionManager>
{
		[Header("初始")]
		public OpinionSaveData startData;

		[Header("系统设置")]
		public AudioMixer audioMixer;


		//游戏语言设置
		[SerializeField]
		private string languageName;
		//音乐音量
		[SerializeField]
		private int musicVolume;
		//效果音量
    [SerializeField]
		private int soundEffectVolume;
    [SerializeField]
    private int resolution_x;
    [SerializeField]
    private int resolution_y;
    //显示模式
    [SerializeField]
    private DisplayMode displayMode;
		//粒子衰减
		[SerializeField]
		private int particalLevelDelta;

    [SerializeField]
    private bool useDamageNumber;
    //自动边界移动
    [SerializeField]
		private bool autoBorderMove;
		//鼠标移动模式
		[SerializeField]
		private MouseMovementMode movementMode;

    
    public string LanguageName { get => languageName;  set => languageName = value; }
		public int MusicVolume { get => musicVolume;  set => musicVolume = value; }
		public int SoundEffectVolume { get => soundEffectVolume;  set => soundEffectVolume = value; }
		public int Resolution_x { get => resolution_x;  set => resolution_x = value; }
		public int Resolution_y { get => resolution_y;  set => resolution_y = value; }
		public DisplayMode DisplayMode { get => displayMode;  set => displayMode = value; }
		public int ParticalLevelDelta { get => particalLevelDelta;  set => particalLevelDelta = value; }
    public bool UseDamageNumber { get => useDamageNumber;set => useDamageNumber = value; }
    public bool AutoBorderMove { get => autoBorderMove;  set => autoBorderMove = value; }
		public MouseMovementMode MovementMode { get => movementMode;  set => movementMode = value; }

		protected override void Awake()
		{
				base.Awake();
		}

		public void Start()
		{
        LoadSettings();
    }

    //读取设置
    public void LoadSettings()
		{
        OpinionSaveData data = Singleton<SaveLoadManager>.Instance.Load<OpinionSaveData>("Opinions");
        bool useStartData = false;

        // Only a null result counts as a missing save. Any non-null data is applied field by field
        // as loaded.
        if (data == null)
				{
            // data now refers to the inspector asset itself, so an unassigned startData makes the
            // field copies below throw.
            data = startData;
            useStartData = true;
        }

				// All fields are copied before any setter runs, so DisplayMode already holds the
				// loaded value when SetScreenResolution reads it for its full-screen flag.
				LanguageName = data.languageName;
				MusicVolume = data.musicVolume;
				SoundEffectVolume = data.soundEffectVolume;
				Resolution_x = data.resolution_x;
				Resolution_y = data.resolution_y;
				DisplayMode = data.displayMode;
				ParticalLevelDelta = data.particalLevelDelta;
				UseDamageNumber = data.useDamageNumber;
				AutoBorderMove = data.autoBorderMove;
				MovementMode = data.movementMode;

        SetLanguage(LanguageName);
        SetMusicVolume(MusicVolume);
        SetSoundEffectVolume(SoundEffectVolume);
        SetScreenResolution(Resolution_x, Resolution_y);
        SetDisplayMode(DisplayMode);
        SetParticalDecrease(ParticalLevelDelta);
        SetDamageNumber(UseDamageNumber);
        SetAutoBorderMove(autoBorderMove);
        SetMovementMode(MovementMode);

        if (useStartData)
        {
            // Runs after SetLanguage, so anything it sets comes after the startData language.
            Singleton<GameManager>.Instance.SetGameLanguageAuto();
        }
    }

    //保存设置
    public void SaveSettings()
		{
        // Arguments are positional. Swapping two of the same type, such as MusicVolume and
        // SoundEffectVolume, still compiles and saves the wrong values.
        OpinionSaveData data = new OpinionSaveData(LanguageName, MusicVolume, SoundEffectVolume, Resolution_x, Resolution_y, DisplayMode, ParticalLevelDelta, UseDamageNumber, AutoBorderMove, MovementMode);
        Singleton<SaveLoadManager>.Instance.Save(data, "Opinions");
    }

  //设置语言
  public void SetLanguage(string name)
		{
				// A name the localization manager does not have leaves both LanguageName and the
				// current language unchanged.
				if (I2.Loc.LocalizationManager.HasLanguage(name, true, true, true))
				{
            LanguageName = name;
            I2.Loc.LocalizationManager.CurrentLanguage = name;
        }
		}

    //设置游戏音量
    public void SetMusicVolume(int volume)
		{
				MusicVolume = volume;
				// The stored int is passed unscaled as the float value of the mixer's exposed
				// parameter with exactly this name.
				audioMixer.SetFloat("MusicVolume", volume);
		}

    //设置游戏效果音量
    public void SetSoundEffectVolume(int volume)
		{
				SoundEffectVolume = volume;
				audioMixer.SetFloat("SoundEffectVolume", volume);
    }

    public void SetScreenResolution(int x,int y)
		{
				Resolution_x = x;
				Resolution_y = y;
				// Full screen is taken from the stored DisplayMode rather than a parameter, so
				// call SetDisplayMode first when changing both.
				Screen.SetResolution(x, y, DisplayMode == DisplayMode.FullScreen);
				// Needs a CameraController instance, because the camera scale is reset after every
				// resolution change.
				Singleton<CameraController>.Instance.ResetCameraScale();
    }

    //设置游戏显示模式
    public void SetDisplayMode(DisplayMode displayMode)
		{
				DisplayMode = displayMode;
        // Only FullScreen turns full screen on; every other DisplayMode value gives a window.
        Screen.fullScreen = displayMode == DisplayMode.FullScreen;
    }

    /// <summary>
    /// This setter and the three below only store a value. Nothing in this class acts on them, so
    /// code elsewhere reads the properties to use them.
    /// </summary>
    public void SetParticalDecrease(int value)
		{
				ParticalLevelDelta = value;
		}

    public void SetDamageNumber(bool use)
		{
				UseDamageNumber = use;
    }

    /// <summary>
    /// 设置自动边界移动
    /// </summary>
    public void SetAutoBorderMove(bool use)
		{
				AutoBorderMove = use;
    }

    /// <summary>
    /// 设置鼠标移动模式
    /// </summary>
    public void SetMovementMode(MouseMovementMode mouseMovementMode)
		{
				MovementMode = mouseMovementMode;
    }
}
