/// <summary>
/// Window mode stored in settings: full screen or windowed.
/// </summary>
public enum DisplayMode
{
    FullScreen,
    Window
}
