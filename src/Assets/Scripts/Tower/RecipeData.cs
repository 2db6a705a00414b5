using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RecipeData
{
    public GameObject rewardTower;
    public List<GameObject> needTower;
    public List<TowerIntPair> towerIntPairs
    {
        get
        {
            var result = new List<TowerIntPair>();
            Dictionary<GameObject, int> dict = new();
            foreach (var kv in needTower)
            {
                if (!dict.ContainsKey(kv.gameObject))
                    dict.Add(kv.gameObject, 0);
                dict[kv.gameObject]++;
            }
            foreach (var kv in dict)
                result.Add(new TowerIntPair(kv.Key, kv.Value));

            return result;
        }
    }
}
[System.Serializable]
public class TowerIntPair
{
    public GameObject towerPrefab;
    public int count;
    public TowerIntPair(GameObject towerPrefab, int count)
    {
        this.towerPrefab = towerPrefab;
        this.count = count;
    }
}
