/*
 * Links an object to its pool: it activates or deactivates itself and passes Restart and Shutdown
 * on to each IRecyle component found on the same object at Awake. It also sends itself back once
 * its particle system or bonus animation has stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecycleGameObject : MonoBehaviour
{
    private List<IRecyle> recycleComponents;
    
    void Awake()
    {
        MonoBehaviour[] comps = GetComponents<MonoBehaviour>();
        recycleComponents = new List<IRecyle>();
        foreach (MonoBehaviour comp in comps)
        {
            if (comp is IRecyle)
            {
                recycleComponents.Add(comp as IRecyle);
            }
        }
    }

    public void Restart()
    {
        gameObject.SetActive(true);
        foreach (IRecyle comp in recycleComponents)
        {
            comp.Restart();
        }
    }

    public void Shutdown()
    {

            gameObject.SetActive(false);
            foreach (IRecyle comp in recycleComponents)
            {
                comp.Shutdown();
            }
    }

    void Update()
    {
        if(gameObject != null)
        {
            // Assumes a ParticleSystem on this object; since this object has a RecycleGameObject,
            // GameObjectUtil.Destroy only calls Shutdown, and the deactivated object stops
            // updating until it is reused.
            if (gameObject.GetComponent<ParticleSystem>().isStopped)
            {
                GameObjectUtil.Destroy(gameObject);
            }
            if (gameObject.GetComponent<TmproAnimBonus>())
            {
                if (gameObject.GetComponent<TmproAnimBonus>().isStopped)
                {
                    GameObjectUtil.Destroy(gameObject);
                }
            }
        }
    }
    public void ClearRecycle()
    {
        print("clear recycle");
    }
}
