/*
 * Pools the particle effects held by this object's children and plays one at a given point. Each
 * child is wrapped together with its first child's ParticleSystem. Activate_SmallStar_Explode
 * moves the head of the list to the point and plays it, then puts it back at the tail after the
 * next fixed-update step, so repeated calls rotate through the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct ObjectAndParticleSystem
{
    public GameObject particleObject;
    public ParticleSystem particleSystem;

    public ObjectAndParticleSystem(Transform t)
    {
        particleObject = t.gameObject;
        // Each pooled child must itself have a child, because GetChild(0) throws when there is
        // none.
        particleSystem = t.GetChild(0).particleSystem;
    }
}

public class StarParticleManagerScript : MonoBehaviour {
    #region Init
    private List<ObjectAndParticleSystem> _deactiveParticleList;

    private void Awake()
    {
        _deactiveParticleList = new List<ObjectAndParticleSystem>();
        for(int i = 0; i < transform.childCount; i++)
        {
            _deactiveParticleList.Add(new ObjectAndParticleSystem(transform.GetChild(i)));
        }
    }
    #endregion

    #region Action
    public IEnumerator Activate_SmallStar_Explode(Vector3 particleSource)
    {
        // z is fixed at -10 whatever depth the source had.
        particleSource.z = -10.0f;
        _deactiveParticleList[0].particleObject.transform.position = particleSource;
        _deactiveParticleList[0].particleSystem.Play();

        ObjectAndParticleSystem temp = _deactiveParticleList[0];
        // While an entry is out of the list, another call gets the next one. An empty pool, or
        // more calls in one step than there are entries, makes the [0] index throw.
        _deactiveParticleList.RemoveAt(0);
        yield return new WaitForFixedUpdate();
        _deactiveParticleList.Add(temp);
    }
    #endregion    
}
