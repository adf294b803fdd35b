/*
 * A pool of GameObjects keyed by string. Recycled objects are deactivated, moved under a container
 * and queued per key. AcquireGameObject returns the oldest one queued for that key, reactivated,
 * or null if none. One counter across all keys caps the pool at maxRecycledObjectCount.
 * RecycleGameObject returns false when the pool is full or the object is null, leaving the object
 * with the caller.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameObjectRecycler : MonoBehaviour
{
    public GameObject recycleContainer;

    public int maxRecycledObjectCount = 800; // 24 rows of tile and other objects
    private int _recycledObjectCount = 0;
    
    private Dictionary<string, Queue<GameObject>> _allRecycledObjects = new Dictionary<string, Queue<GameObject>>();
    
    private void Awake ()
    {
        // Without an assigned container, pooled objects are parented under this object.
        if(recycleContainer == null) recycleContainer = gameObject;
    }

    private bool isFull { get { return _recycledObjectCount >= maxRecycledObjectCount; } }
    private bool isEmpty { get { return _recycledObjectCount == 0; } }

    public bool RecycleGameObject(string goKey, GameObject go)
    {
        if(isFull || go == null) return false;
        registerGameObject(goKey, go);
        makeSleepGameObject(go);
        return true;
    }

    public GameObject AcquireGameObject(string goKey)
    {
        GameObject go = null;
        // A quick exit when nothing is pooled under any key; a non-empty pool can still return
        // null for a key that has no entries.
        if(isEmpty) return go;

        go = tryAcquireGameObject(goKey);
        if(go != null) wakeUpGameObject(go);

        return go;
    }

    #region Pivate Functions
    private Queue<GameObject> getGameObjectQueue(string goKey)
    {
        Queue<GameObject> goSet = null;
        _allRecycledObjects.TryGetValue(goKey, out goSet);
        return goSet;
    }

    private Queue<GameObject> getOrCreateGameObjectQueue(string goKey)
    {
        Queue<GameObject> goSet = getGameObjectQueue(goKey);
        if(goSet == null)
        {
            goSet = new Queue<GameObject>();
            _allRecycledObjects.Add(goKey, goSet);
        }
        return goSet;
    }

    private void registerGameObject(string goKey, GameObject go)
    {
        Queue<GameObject> goSet = getOrCreateGameObjectQueue(goKey);
        goSet.Enqueue(go);
        _recycledObjectCount ++;
    }

    private void makeSleepGameObject(GameObject go)
    {
        // With no container, reparenting is skipped but the object is still deactivated.
        if(recycleContainer != null) go.transform.parent = recycleContainer.transform;
        go.SetActive(false);
    }

    private GameObject tryAcquireGameObject(string goKey)
    {
        GameObject go = null;

        Queue<GameObject> goSet = getGameObjectQueue(goKey);
        if(goSet == null) return go;
        if(goSet.Count == 0) return go;

        go = goSet.Dequeue();
        // Keeps the counter equal to the total queued across all keys, which isFull and isEmpty
        // depend on.
        _recycledObjectCount --;
        return go;
    }

    private void wakeUpGameObject(GameObject go)
    {
        // The woken object stays under the recycle container until the caller reparents it.
        go.SetActive(true);
    }
    #endregion
}
