/*
 * Creates and removes objects, sending any prefab that carries a RecycleGameObject through a
 * per-prefab ObjectPool and using plain Unity instantiation and destruction for the rest. The pool
 * registry is static, so all callers share it. clearAll only drops the registry's references and
 * leaves existing pool objects in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using TMPro;

public class GameObjectUtil
{
    /// <summary>
    /// Keyed by the prefab's own component, so each distinct prefab gets its own pool.
    /// </summary>
    static Dictionary<RecycleGameObject, ObjectPool> pools = new Dictionary<RecycleGameObject, ObjectPool>();

    public static GameObject Instantiate(GameObject prefab, Vector3 pos)
    {
        GameObject newGameObj = null;

        RecycleGameObject recycleObj = prefab.GetComponent<RecycleGameObject>();
        Debug.Log(recycleObj);
        if (recycleObj != null)
        {
            ObjectPool pool = GetObjectPool(recycleObj);
            newGameObj = pool.NextObject(pos).gameObject;
        }
        else
        {
            newGameObj = GameObject.Instantiate(prefab);
            newGameObj.transform.position = pos;
        }

        return newGameObj;
    }

    public static void Destroy(GameObject gameObject)
    {
        RecycleGameObject recycleGameObject = gameObject.GetComponent<RecycleGameObject>();
        if (recycleGameObject != null)
        {
            // Deactivates rather than destroys, which is what lets NextObject find and reuse the
            // instance.
            recycleGameObject.Shutdown();
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    static ObjectPool GetObjectPool(RecycleGameObject reference)
    {
        ObjectPool pool = null;

        if (pools.ContainsKey(reference))
        {
            pool = pools[reference];
        }
        else
        {
            GameObject poolGameObject = new GameObject(reference.gameObject.name + "ObjectPool");
            // AddComponent runs the pool's Awake on this new active object straight away, so its
            // list exists before prefab is set and before any NextObject call.
            pool = poolGameObject.AddComponent<ObjectPool>();
            pool.prefab = reference;
            pools.Add(reference, pool);
        }
        return pool;
    }


    public static void clearAll()
    {
        pools.Clear();
    }
}
