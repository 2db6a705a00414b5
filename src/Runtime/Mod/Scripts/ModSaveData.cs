/*
 * A list of the mod ID strings that ModManager treats as switched on.
 */
using System.Collections.Generic;

public class ModSaveData
{
    /// <summary>
    /// 所有生效的模组的名称
    /// </summary>
    public List<string> activeModList = new List<string>();
}
