/// <summary>
/// 设置存档
/// </summary>
[System.Serializable]
public class OpinionSaveData
{
    public string languageName;
    public int musicVolume;
    public int soundEffectVolume;
    /// <summary>
    /// Resolution is stored as two separate ints rather than a single value.
    /// </summary>
    public int resolution_x;
    public int resolution_y;
    public DisplayMode displayMode;
    public int particalLevelDelta;
    public bool useDamageNumber;
    public bool autoBorderMove;
    public MouseMovementMode movementMode;

    /// <summary>
    /// This is the type's only constructor, and it takes every field. Json.NET builds such a type
    /// by matching these parameter names to the JSON keys, so renaming a parameter away from its
    /// field name loses that value on load.
    /// </summary>
    public OpinionSaveData(string languageName, int musicVolume, int soundEffectVolume, int resolution_x, int resolution_y, DisplayMode displayMode, int particalLevelDelta, bool useDamageNumber, bool autoBorderMove, MouseMovementMode movementMode)
    {
        this.languageName = languageName;
        this.musicVolume = musicVolume;
        this.soundEffectVolume = soundEffectVolume;
        this.resolution_x = resolution_x;
        this.resolution_y = resolution_y;
        this.displayMode = displayMode;
        this.particalLevelDelta = particalLevelDelta;
        this.useDamageNumber = useDamageNumber;
        this.autoBorderMove = autoBorderMove;
        this.movementMode = movementMode;
    }
}
