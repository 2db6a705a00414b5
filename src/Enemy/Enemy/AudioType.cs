/// <summary>
/// Categories a sound can belong to.
/// </summary>
public enum AudioType
{
    BGM,
    SE,
    UI,
    ME
}
