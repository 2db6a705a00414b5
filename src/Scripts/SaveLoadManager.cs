/*
 * Saves any type as Json.NET JSON in Application.persistentDataPath, one file per name. Load
 * returns default(T) when the file is absent, which is null for classes. Malformed JSON makes
 * Json.NET throw.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 存档管理：以JSON文件存储在持久化目录下
/// </summary>
public class SaveLoadManager : Singleton<SaveLoadManager>
{
    public void Save<T>(T data, string fileName)
    {
        File.WriteAllText(GetPath(fileName), JsonConvert.SerializeObject(data));
    }

    //没有存档时返回默认值
    public T Load<T>(string fileName)
    {
        string path = GetPath(fileName);
        if (!File.Exists(path))
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
    }

    private string GetPath(string fileName)
    {
        // Example: "GameSave" maps to persistentDataPath/GameSave.json.
        return Path.Combine(Application.persistentDataPath, fileName + ".json");
    }
}
