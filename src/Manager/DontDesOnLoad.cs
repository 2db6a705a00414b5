/// <summary>
/// 不销毁的物体脚本
/// </summary>
public class DontDesOnLoad : Singleton<DontDesOnLoad>
{
    
}
