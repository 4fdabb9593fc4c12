/*
 * Pre-builds inactive copies of each configured prefab under this object, queued by tag, so
 * callers take ready objects instead of instantiating them. SpawnFromPool dequeues and activates
 * one, nothing here returns it, and UpdatePool refills each queue to its size.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject prefab;
        public int size;
    }
    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;
    void Start()
    {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools)
        {
            Queue<GameObject> poolQueue = new Queue<GameObject>();
            for (int i = 0; i < pool.size; i++)
            {
                GameObject pooledObject = Instantiate(pool.prefab);
                pooledObject.SetActive(false);
                pooledObject.transform.parent = this.transform;
                poolQueue.Enqueue(pooledObject);
            }
            // Dictionary.Add throws on a repeated tag, so each Pool entry needs its own tag.
            poolDictionary.Add(pool.tag, poolQueue);
        }
    }
    public GameObject SpawnFromPool(string tag, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        if (!poolDictionary.ContainsKey(tag)) { return null; }
        // Dequeue throws on an empty queue, so spawning more than size objects between refills
        // fails.
        GameObject objectToSpawn = poolDictionary[tag].Dequeue();
        objectToSpawn.transform.position = position;
        objectToSpawn.transform.rotation = rotation;
        objectToSpawn.transform.parent = parent;
        objectToSpawn.SetActive(true);

        return objectToSpawn;
    }

    public void UpdatePool()
    {
        foreach (Pool pool in pools)
        {
            if (poolDictionary != null)
            {
                // With size 10 and 7 left, missing is 3. At zero or below, the loop does nothing.
                int missing = pool.size - poolDictionary[pool.tag].Count;
                for (int i = 0; i < missing; i++)
                {
                    GameObject pooledObject = Instantiate(pool.prefab);
                    pooledObject.SetActive(false);
                    pooledObject.transform.parent = this.transform;
                    poolDictionary[pool.tag].Enqueue(pooledObject);
                }
            }
        }
    }
}
