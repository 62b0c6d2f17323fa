/*
 * Spawns the particle prefab through the shared pool wherever an "OnParticle" message says; the
 * message Data must be the Vector3 position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class ParticleManager : MonoBehaviour
{
    public GameObject prefabs;
    IEnumerator coroutine;
    void OnEnable()
    {
        MessageDispatcher.AddListener("OnParticle", OnParticle, true);
    }
    void OnParticle(IMessage rMessage)
    {
        GameObjectUtil.Instantiate(prefabs, (Vector3)rMessage.Data);
    }
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnParticle", OnParticle, true);
        // Empties the shared pool registry for every caller, not just for particles.
        GameObjectUtil.clearAll();
    }
}
