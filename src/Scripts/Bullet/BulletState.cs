/// <summary>
/// Life states of a bullet: flying, then death.
/// </summary>
public enum BulletState
{
    Flying,
    Death
}
