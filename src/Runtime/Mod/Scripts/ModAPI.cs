/// <summary>
/// Calls Init on the tower and enemy mod API singletons, each only while its Inited flag is false.
/// </summary>
public class ModAPI : Singleton<ModAPI>
{
    public ModAPIConfig modAPIConfig;

    public void TryInitAll()
    {
        if (!Singleton<ModTowerAPI>.Instance.Inited)
        {
            Singleton<ModTowerAPI>.Instance.Init();
        }

        if (!Singleton<ModEnemyAPI>.Instance.Inited)
        {
            Singleton<ModEnemyAPI>.Instance.Init();
        }
    }
}
