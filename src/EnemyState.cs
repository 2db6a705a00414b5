/// <summary>
/// In EnemyWall, Death stops updates, following and collision handling.
/// </summary>
public enum EnemyState
{
    Moving,
    Death
}
