/*
 * Keeps a fixed pool of spark collectables made in Awake and moves them between a deactivated and
 * an activated list as they spawn and are collected or missed. SpawnSpark drops a random or forced
 * number of sparks at a position, and SpawnBonusSpark places one at a random x between the camera
 * bounds. Spawned sparks go to the collectable collector, or to the active magnet bonus's queue,
 * and Deactivate returns them to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnSparkScript : MonoBehaviour
{
    public GameObject SparkPrefab;
    public int maxSparkNumberOnScreen;
    public int maxSpark;

    public int sparkPossibility;
    List<SparkScript> deactivatedSparkList;
    public List<SparkScript> activatedSparkList;
    List<SparkScript> allSparksList;
    void Awake()
    {
        deactivatedSparkList = new List<SparkScript>();
        activatedSparkList = new List<SparkScript>();
        allSparksList = new List<SparkScript>();
        GameObject _temporarySpark;
        SparkScript _sparkScript;
        for (int i = 0; i < maxSparkNumberOnScreen; i++)
        {
            _temporarySpark = Instantiate(SparkPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            _temporarySpark.transform.parent = transform;
            _temporarySpark.gameObject.SetActive(false);
            _sparkScript = _temporarySpark.GetComponent<SparkScript>();
            allSparksList.Add(_sparkScript);
            deactivatedSparkList.Add(_sparkScript);
        }
    }

    public void SpawnSpark(Vector3 parentPos, Vector3 prevPos, Vector3 prevForce, bool isSparkCertain = false, int amount = -1)
    {
        // Random count first, then limited to what the pool still holds; a certain spawn replaces
        // it with amount, or 2 when amount is left at -1.
        int count = CalcSparkAmount();

        count = Mathf.Min(count, deactivatedSparkList.Count);
        if (isSparkCertain)
        {
            if (amount != -1)
            {
                count = amount;
            }
            else
            {
                count = 2;
            }
        }
        for (int i = 0; i < count; i++)
        {
            // Always takes the head of the deactivated list and removes it at the end of the pass,
            // so each pass activates a different spark.
            deactivatedSparkList[0].ActivateSpark(parentPos, isSparkCertain, prevPos, prevForce);

            activatedSparkList.Add(deactivatedSparkList[0]);


            // With a magnet bonus running, the spark is queued on that bonus instead of going
            // straight into the collector's list.
            if (Accessor.BonusManagerScript.activeBonusList.Any(val => val.bonus.bonusType == BonusTypeEnum.magnet))
            {
                ((MagnetoBonus)Accessor.BonusManagerScript.activeBonusList.First(val => val.bonus.bonusType == BonusTypeEnum.magnet).bonus).QueuedCollectables.Add(deactivatedSparkList[0].GetInterface());
            }
            else
            {
                Accessor.CollectableCollector.allCollectablesInGame.Add(deactivatedSparkList[0].GetInterface());
            }

            deactivatedSparkList.RemoveAt(0);
        }
    }

    public void SpawnBonusSpark()
    {
        // Does nothing when the pool is exhausted.
        if (deactivatedSparkList.Count > 0)
        {
            deactivatedSparkList[0].ActivateSpark(GenerateSpawnPos());

            activatedSparkList.Add(deactivatedSparkList[0]);

            Accessor.CollectableCollector.allCollectablesInGame.Add(deactivatedSparkList[0].GetInterface());

            deactivatedSparkList.RemoveAt(0);
        }
    }

    Vector3 GenerateSpawnPos()
    {
        Vector3 _spawnPos = new Vector3
        {
            x = Utilities.NextFloat(Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x,
                Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x),
            y = Accessor.BonusSparkSpawnPoint.transform.position.y
        };

        return _spawnPos;
    }

    int CalcSparkAmount()
    {
        // With sparkPossibility 60 and maxSpark 3 the interval is 20: a roll of 10 gives 1 spark,
        // 45 gives 3, 60 gives 4 clamped to 3, and 70 exceeds 60 so none spawn.
        int _possibility = Utilities.NextInt(0, 100 + 1);
        if (_possibility > sparkPossibility)
        {
            return 0;
        }

        int _interval = sparkPossibility / maxSpark;

        int _count = _possibility / _interval + 1;

        if (_count > maxSpark)
        {
            _count = maxSpark;
        }

        return _count;
    }

    public void Deactivate(SparkScript spark, ScoreActionEnum scoreAction)
    {
        // Only a collected spark credits the player; every spark is then removed from the
        // collector, hidden and returned to the pool.
        switch (scoreAction)
        {
            case ScoreActionEnum.CollectedSpark:
                Accessor.PlayerScript.CollectedSpark();
                break;
            case ScoreActionEnum.MissedSpark:
                break;
        }

        Accessor.CollectableCollector.RemoveCollectableFromGame(spark.GetInterface());
        spark.Deactivate();

        deactivatedSparkList.Add(spark);
        activatedSparkList.Remove(spark);
    }

    public void DeactivateAll()
    {
        // Iterates a copy because Deactivate removes each spark from activatedSparkList; InitGame
        // matches no case, so nothing is scored.
        foreach (var spark in activatedSparkList.ToList())
        {
            Deactivate(spark, ScoreActionEnum.InitGame);
        }
    }
}
