/*
 * A serializable recipe holding the reward tower and the list of prefabs it needs. towerIntPairs
 * folds that list into prefab-and-count pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RecipeData
{
    public GameObject rewardTower;
    public List<GameObject> needTower;
    /// <summary>
    /// Rebuilt on every access. needTower [A, A, B] yields (A, 2) and (B, 1). Pairs are keyed by
    /// prefab reference, so two prefabs that share a towerName give separate pairs.
    /// </summary>
    public List<TowerIntPair> towerIntPairs
    {
        get
        {
            var result = new List<TowerIntPair>();
            Dictionary<GameObject, int> dict = new();
            foreach (var tower in needTower)
            {
                if (!dict.ContainsKey(tower.gameObject))
                    dict.Add(tower.gameObject, 0);
                dict[tower.gameObject]++;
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
