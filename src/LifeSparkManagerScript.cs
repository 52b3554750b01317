/*
 * Pools life spark objects and decides when one spawns at a killed object's position. A timer
 * coroutine waits lifeSparkInterval and then, during survival, rolls against a chance raised by
 * the shop upgrade count. A win arms spawnInNextKill and leaves the timer paused until CheckSpawn
 * uses the armed spawn. Sparks move between the inactive and active lists and are registered with
 * the collectable collector while active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LifeSparkManagerScript : MonoBehaviour 
{
    public GameObject LifeSparkPrefab;

    /// <summary>
    /// Pool size is fixed in Awake; once every spark is active, SpawnLifeSpark does nothing.
    /// </summary>
    public int maxLifeSparkCount = 0;

    public float LifeSparkBasePossibility;
    public float LifeSparkUpgradePossibility;
    public float lifeSparkInterval;
    public float lifeSparkTimeBonus;
    
    private List<LifeSparkScript> deactiveLifeSparkList;
    public List<LifeSparkScript> activeLifeSparkList;

    private bool spawnInNextKill;

    private bool isTutorialLifeSpark;

    private float lifeSparkPossibility;

    void Awake()
    {
        
        deactiveLifeSparkList = new List<LifeSparkScript>();
        activeLifeSparkList = new List<LifeSparkScript>();

        GameObject lifeSparkGameObj;
        for (int i = 0; i < maxLifeSparkCount; i++)
        {
            lifeSparkGameObj = (GameObject)Instantiate(LifeSparkPrefab, Vector3.zero, Quaternion.identity);
            lifeSparkGameObj.transform.parent = transform;
            deactiveLifeSparkList.Add(lifeSparkGameObj.GetComponent<LifeSparkScript>());
            deactiveLifeSparkList[deactiveLifeSparkList.Count - 1].Deactivate();
        }
    }

    public void InitNewGame()
    {
        spawnInNextKill = false;
        StartCoroutine(WaitForLifeSparkInterval());

        SetLifeSparkPossibility();
    }

    private IEnumerator WaitForLifeSparkInterval()
    {
        yield return new WaitForSeconds(lifeSparkInterval);

        // Outside survival no roll happens and the wait simply repeats.
        if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage)
        {
            CheckLifeSparkSpawn();
        }
        else
        {
            StartCoroutine(WaitForLifeSparkInterval());
        }
    }


    private void SetLifeSparkPossibility()
    {
        int lifeSparkShopCount = PlayerPrefs.GetInt("twinkle");
        // Chance in percent. Example: base 10, upgrade 5 and a stored count of 2 give 20.
        lifeSparkPossibility = LifeSparkBasePossibility + (lifeSparkShopCount * LifeSparkUpgradePossibility);

    }

    private void CheckLifeSparkSpawn()
    {
        float randomPos = Utilities.NextFloat(0, 100);

        // A hit leaves no timer running; CheckSpawn restarts it once the armed spawn is used.
        if (randomPos <= lifeSparkPossibility)
            spawnInNextKill = true;
        else
            StartCoroutine(WaitForLifeSparkInterval());

    }

    public void CheckSpawn(Vector3 parentPos, bool isLifeSparkCertain, bool isTutorialLifeSpark)
    {
        // Records whether the timer had armed the flag before a certain spawn overwrites it. Only
        // in that case was the timer stopped and in need of a restart; a certain spawn while the
        // timer is running must not start a second timer.
        bool intervalTimerStopped = spawnInNextKill;

        if (isLifeSparkCertain)
        {
            spawnInNextKill = true;
        }

        this.isTutorialLifeSpark = isTutorialLifeSpark;

        if (spawnInNextKill == true)
        {
            SpawnLifeSpark(parentPos, Vector3.zero, Vector3.zero);
            spawnInNextKill = false;
            if (intervalTimerStopped)
                StartCoroutine(WaitForLifeSparkInterval());
        }
    }

    public void SpawnLifeSpark(Vector3 parentPos, Vector3 prevPos, Vector3 prevForce)
    {
        if (deactiveLifeSparkList.Count > 0)
        {
            // Takes the first inactive spark in the list.
            LifeSparkScript tempLifeSpark = deactiveLifeSparkList[0];
            deactiveLifeSparkList.Remove(tempLifeSpark);
            activeLifeSparkList.Add(tempLifeSpark);
            Accessor.CollectableCollector.AddNewCollectableInGame(tempLifeSpark.GetInterface());
            tempLifeSpark.Activate(parentPos, isTutorialLifeSpark, prevPos, prevForce);
        }
    }

    public void DeactivateLifeSpark(LifeSparkScript lifeSpark, ScoreActionEnum scoreAction)
    {
        // Ignores sparks that are not active, so a second call for the same spark does nothing.
        if (activeLifeSparkList.Contains(lifeSpark))
        {
            switch (scoreAction)
            {
                case ScoreActionEnum.CollectedLifeSpark:
                    Accessor.PlayerScript.CollectedLifeSpark();
                    break;
                case ScoreActionEnum.MissedLifeSpark:
                    break;
            }

            deactiveLifeSparkList.Add(lifeSpark);
            activeLifeSparkList.Remove(lifeSpark);
            Accessor.CollectableCollector.RemoveCollectableFromGame(lifeSpark.GetInterface());
            lifeSpark.Deactivate();
        }
    }

    /// <summary>
    /// Game is over. All active lifeSparks deactivated.
    /// </summary>
    public void DeactiveteAll()
    {
        // Iterates over a copy because the loop removes items from activeLifeSparkList.
        foreach (LifeSparkScript lifeSpark in activeLifeSparkList.ToList())
        {
            lifeSpark.Deactivate();
            deactiveLifeSparkList.Add(lifeSpark);
            activeLifeSparkList.Remove(lifeSpark);
        }
    }
}
