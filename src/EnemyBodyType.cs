/// <summary>
/// VFXManager uses this to pick damage and death effects by body size.
/// </summary>
public enum EnemyBodyType
{
    Small,
    Normal,
    Large,
    Boss,
    Truth
}
