/// <summary>
/// Which mouse buttons the movement setting uses: all, left or right.
/// </summary>
public enum MouseMovementMode
{
    AllButton,
    LeftButton,
    RightButton
}
