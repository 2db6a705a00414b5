/// <summary>
/// Two camera modes, Locked and Free, with no behaviour of their own here.
/// </summary>
public enum CameraState
{
    Locked,
    Free
}
