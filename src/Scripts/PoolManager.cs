/*
 * Pools objects in a queue per name. GetObject reuses a queued inactive object with the prefab's
 * name or instantiates a new one. PushObject deactivates an object, parents it under the manager
 * and queues it by its current name. The name is the only link between a pooled object and its
 * prefab, so a renamed object goes into a different queue.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：按预制体名称存放回收的对象
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    private Dictionary<string, Queue<GameObject>> poolDict = new Dictionary<string, Queue<GameObject>>();

    //从池中取出对象，池中没有时生成新的
    public GameObject GetObject(GameObject prefab)
    {
        GameObject obj;
        if (poolDict.TryGetValue(prefab.name, out Queue<GameObject> pool) && pool.Count > 0)
        {
            obj = pool.Dequeue();
            // Detached from the manager, so the reused object no longer sits under the pool.
            obj.transform.SetParent(null);
            obj.SetActive(true);
        }
        else
        {
            obj = Instantiate(prefab);
            // Instantiate appends "(Clone)", so the prefab's name is restored here; PushObject can
            // then file the object in the prefab's queue.
            obj.name = prefab.name;
        }
        return obj;
    }

    //回收对象
    public void PushObject(GameObject obj)
    {
        if (!poolDict.ContainsKey(obj.name))
        {
            poolDict.Add(obj.name, new Queue<GameObject>());
        }
        obj.SetActive(false);
        // Kept under the manager while pooled.
        obj.transform.SetParent(transform);
        poolDict[obj.name].Enqueue(obj);
    }
}
