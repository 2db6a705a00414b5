/// <summary>
/// The four sides of a map border.
/// </summary>
public enum BounderDir
{
    Left,
    Up,
    Right,
    Down
}
