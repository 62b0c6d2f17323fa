/*
 * Keeps instances spawned from one prefab as children of the pool and hands back an inactive one
 * when asked, making a new instance only when none is free.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public RecycleGameObject prefab;
    private List<RecycleGameObject> poolInstances;

    void Awake()
    {
        poolInstances = new List<RecycleGameObject>();
    }

    RecycleGameObject CreateInstance(Vector3 pos)
    {
        RecycleGameObject gameObject = GameObject.Instantiate(prefab);
        gameObject.transform.position = pos;
        gameObject.transform.parent = transform;
        poolInstances.Add(gameObject);
        return gameObject;
    }

    public RecycleGameObject NextObject(Vector3 pos)
    {
        RecycleGameObject gameObject = null;

        // The scan runs over the whole list, moving each inactive instance it meets to pos, so the
        // last inactive instance found is the one returned.
        foreach (RecycleGameObject go in poolInstances)
        {
            if (go.gameObject.activeSelf == false)
            {
                gameObject = go;
                gameObject.transform.position = pos;
            }
        }

        if (gameObject == null)
        {
            gameObject = CreateInstance(pos);
        }
        gameObject.Restart();
        return gameObject;
    }
    private void OnDisable()
    {
        // Only forgets the instances; they stay as children, and requests after re-enabling build
        // new ones.
        poolInstances.Clear();
    }
}
