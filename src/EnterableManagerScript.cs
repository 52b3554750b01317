/*
 * Keeps a fixed pool of egg objects for enterables and non-enterables. Awake instantiates
 * maxEggOnScreen copies of EggPrefab as hidden children in _deactiveEnterableList. Each spawn
 * coroutine waits until the pool has an object and moves it into activeEnterableList. Enterable
 * spawns also add it to availableEnterablesToEnter, the list of objects the character may
 * currently enter. Deactivate and the bulk clear methods return objects to the pool.
 * Non-enterables wait in _nonEnterableList until thrown, and only become available when thrown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnterableManagerScript : MonoBehaviour
{
    public GameObject EggPrefab;

    public int maxEggOnScreen;

    private EnterableObjectScript _nonEnterableScript { get; set; }
    public List<EnterableObjectScript> availableEnterablesToEnter;

    private List<EnterableObjectScript> _deactiveEnterableList;
    public List<EnterableObjectScript> activeEnterableList;

    public tk2dSpriteCollectionData spriteCollection;

    private List<int> _voidSpriteIdList;

    private List<EnterableObjectScript> _nonEnterableList;

    void Awake()
    {
        // The crawler boss looks up its void sprite ids in this collection.
        spriteCollection = Accessor.AtlasLoadManager.DenemeData;
        availableEnterablesToEnter = new List<EnterableObjectScript>();

        _deactiveEnterableList = new List<EnterableObjectScript>();
        activeEnterableList = new List<EnterableObjectScript>();
        _nonEnterableList = new List<EnterableObjectScript>();

        GenerateEggs();
    }

    /// <summary>
    /// This is called from egg stage main manager script's constructor
    /// </summary>
    public void InitEnterableManager()
    {
        activeEnterableList.Clear();
        availableEnterablesToEnter.Clear();
    }

    /// <summary>
    /// This function creates maximum count of egg object firstly and deactivate them.
    /// </summary>
    private void GenerateEggs()
    {
        for (int i = 0; i < maxEggOnScreen; i++)
        {
            var eggObject = Instantiate(EggPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            eggObject.transform.parent = transform;

            var eggScript = eggObject.GetComponent<EnterableObjectScript>();

            _deactiveEnterableList.Add(eggScript);
        }
        // All pooled eggs are hidden, and the manager itself is kept active so that its coroutines
        // can run.
        gameObject.SetActiveImmediateChildren(false);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// This is called when boss is killed
    /// Deactivate all eggs
    /// </summary>
    public void DeactivateAllEggs()
    {
        // The loop iterates over a copy because activeEnterableList is modified inside it.
        foreach (var egg in activeEnterableList.ToList())
        {
            egg.Deactivate();
            _deactiveEnterableList.Add(egg);
            activeEnterableList.Remove(egg);
            if (availableEnterablesToEnter.Contains(egg))
                availableEnterablesToEnter.Remove(egg);
        }
    }

    public void Deactivate(EnterableObjectScript eggScript)
    {
        // The egg is returned to the pool and removed from both the active list and the available
        // list.
        eggScript.Deactivate();
        _deactiveEnterableList.Add(eggScript);
        activeEnterableList.Remove(eggScript);
        if (availableEnterablesToEnter.Contains(eggScript))
            availableEnterablesToEnter.Remove(eggScript);
    }

    public IEnumerator SpawnEnterableWithoutGesture(Transform parent, Vector3 throwForce, Vector3 initRotation, float enterableDelayDuration, int spriteID)
    {
        // Each spawn waits frame by frame for as long as the pool stays empty.
        while (_deactiveEnterableList.Count == 0)
        {
            yield return null;
        }

        var enterableScript = _deactiveEnterableList[0];

        _deactiveEnterableList.Remove(enterableScript);
        activeEnterableList.Add(enterableScript);
        

        // Unlike SpawnEnterable, this spawn does not add the object to the available list, and the
        // activation flags are passed the other way round.
        yield return StartCoroutine(enterableScript.Activate(parent, throwForce, initRotation, enterableDelayDuration, false, spriteID, false, true));
        
    }

    public IEnumerator ActivateGesturesRespectively()
    {
        // Gestures are enabled one at a time, from the most recently spawned object backwards. The
        // next one is added only when the available list is empty, and the loop stops once only
        // one object is still active.
        var tempList = new List<EnterableObjectScript>(activeEnterableList);
        int index = tempList.Count - 1;

        while (activeEnterableList.Count > 1)
        {
            if (availableEnterablesToEnter.Count == 0)
            {
                availableEnterablesToEnter.Add(tempList[index]);
                StartCoroutine(tempList[index].ActivateGesture());
                index--;
            }
            yield return null;
        }
    }


    public IEnumerator SpawnEnterable(Transform parent, Vector3 throwForce, Vector3 initRotation, float enterableDelayDuration, int spriteID, bool isTutorialEnterable = false)
    {
        while (_deactiveEnterableList.Count == 0)
        {
            yield return null;
        }

        var enterableScript = _deactiveEnterableList[0];

        _deactiveEnterableList.Remove(enterableScript);
        activeEnterableList.Add(enterableScript);
        // The object becomes enterable as soon as it is spawned, before its Activate coroutine has
        // finished.
        availableEnterablesToEnter.Add(enterableScript);

        yield return StartCoroutine(enterableScript.Activate(parent, throwForce, initRotation, enterableDelayDuration, isTutorialEnterable, spriteID, true, false));
        
    }

    public IEnumerator SpawnNonEnterable(Transform parent, Vector3 initRotation, int spriteID)
    {
        while (_deactiveEnterableList.Count == 0)
        {
            yield return null;
        }
        // This field always refers to the most recently spawned non-enterable.
        _nonEnterableScript = _deactiveEnterableList[0];

        _deactiveEnterableList.Remove(_nonEnterableScript);
        activeEnterableList.Add(_nonEnterableScript);

        _nonEnterableScript.ActivateNonEnterable(parent, initRotation, false, spriteID);
        // Non-enterables are queued in spawn order, and ThrowNonEnterable takes the oldest one
        // first.
        _nonEnterableList.Add(_nonEnterableScript);
    }

    public IEnumerator ThrowNonEnterable(Vector3 throwForce)
    {
        // When no non-enterable is waiting, this coroutine does nothing.
        if (_nonEnterableList.Count > 0)
        {
            var nonEnterable = _nonEnterableList[0];

            // A non-enterable only becomes enterable at the moment it is thrown.
            availableEnterablesToEnter.Add(nonEnterable);

            _nonEnterableList.RemoveAt(0);

            yield return StartCoroutine(nonEnterable.ThrowNonEnterable(throwForce, false));
        }
    }

    /// <summary>
    /// This function is called from HandScript() class when character slides hand on egg. Hand slide is controlled
    /// from there
    /// </summary>
    public void CharacterLeftEnterable(EnterableObjectScript egg)
    {
        // The original material is restored before the egg explodes and returns to the pool.
        egg.ResetOriginalMaterial();
        ExplodeEgg(egg);
    }

    /// <summary>
    /// This is called when cboss eggs or character misses one of the eggs or eggs kill the character
    /// </summary>
    private void ExplodeEgg(EnterableObjectScript egg)
    {
        egg.ExplodedByPlayer();

        RemoveEggFromGame(egg);
    }

    /// <summary>
    /// Deactivate the egg entirely and remove it from the available list
    /// </summary>
    public void RemoveEggFromGame(EnterableObjectScript egg)
    {
        Deactivate(egg);
    }

    /// <summary>
    /// Called from EnterableObjectScript's DeactivateGesture() method
    /// </summary>
    public void RemoveFromAvailableList(EnterableObjectScript egg)
    {
        availableEnterablesToEnter.Remove(egg);
    }

    /// <summary>
    /// This function is called when game is over to prevent unnecessary calls. 
    /// </summary>
    public void GameOver()
    {
        // This stops every coroutine started on this manager, including spawns still waiting on an
        // empty pool.
        StopAllCoroutines();
    }

    public void FinishGameScene()
    {
        DeactivateAllEggs();
    }

    #region // Popup Coroutines

    public IEnumerator PopAllEggs()
    {
        // Like DeactivateAllEggs, this returns every active egg to the pool, but it plays the
        // explode particle only for eggs that were still enterable. Both lists are cleared
        // afterwards.
        foreach (var eggScript in activeEnterableList.ToList())
        {
            eggScript.Deactivate();
            _deactiveEnterableList.Add(eggScript);
            activeEnterableList.Remove(eggScript);
            if (availableEnterablesToEnter.Contains(eggScript))
            {
                eggScript.ExplodeParticle();
                availableEnterablesToEnter.Remove(eggScript);
            }
        }
        activeEnterableList.Clear();
        availableEnterablesToEnter.Clear();
        yield return null;
    }
    #endregion
}
