/*
 * Holds a pool slot for one enemy family. At setup it instantiates every monomon prefab of that
 * family as a hidden child, and later lends one of them to the spawner. The enemy manager sets
 * enemyPrefabFamily before it calls InitEnemyPrefab, because the family filter reads that field. A
 * spawn runs PreActivateEnemy and then ActivateEnemy, and both pass the work to the chosen Enemy.
 * DeactivateEnemy only resets this holder's position and clears activatedEnemy.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class EnemyPrefabScript : MonoBehaviour
{
    private GameObject ScoreText;
    public List<Enemy> enemyList;
    public Enemy activatedEnemy;
    public EnemyFamilyEnum enemyPrefabFamily;

    public float TopYIntervalMin;
    public float TopYIntervalMax;
    public float RandAngleZLimit;

    public float MinLifeTime;
    public float MaxLifeTime;

    public float EarlyPhase;
    public float LatePhase;

    public float ScaleMinLimit;
    public float ScaleMaxLimit;

    /// <summary>
    /// Every instance shares this one generator, and each Awake replaces it with a new one.
    /// </summary>
    public static System.Random R;

    private float _lifeTime;

    
    #region MonoBehaviour Methos

    private void Awake()
    {
        ScoreText = transform.FindChild("ScorePoint").gameObject;
        enemyList = new List<Enemy>();
        R = new System.Random();
    }

    // Use this for initialization
    private void Start()
    {
    }

    #endregion

    public void InitEnemyPrefab()
    {
        foreach (GameObject prefab in Accessor.UserScript.monomonPrefabsList)
        {
            
            // The family is read from XML by prefab name, and only matching prefabs are
            // instantiated, so each slot holds only its own family's enemies.
            EnemyFamilyEnum family = EnemyXMLParser.ReadFamilyFromXML(prefab.name, false);
            if (this.enemyPrefabFamily == family)
            {
                var tempPrefab = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
           
                // The component type comes from the XML type: a walking enemy gets WalkingEnemy,
                // and any other type gets null.
                Enemy tempScript = AddEnemyScript(tempPrefab, prefab.name);
                tempScript.enemyFamily = family;
                tempScript.enemyName = TypeIdentifier.IdentifyEnemyName(prefab.name);
                tempScript.enemySign = EnemyXMLParser.ReadSignListFromXML(prefab.name);
                tempScript.unlockLevel = EnemyXMLParser.ReadUnlockKillCountFromXML(prefab.name, EnemyTypeEnum.WalkingEnemy);



                // maxScale and minScale are filled through out parameters, while the coefficient
                // and time lists are looked up by the enum name, not the prefab name.
                EnemyXMLParser.ReadAnimationScaleFromXML(prefab.name, out tempScript.maxScale, out tempScript.minScale);
                tempScript.animationCoefList = EnemyXMLParser.ReadAnimationCoefFromXML(tempScript.enemyName);
                tempScript.animationTimeList = EnemyXMLParser.ReadAnimationTimeFromXML(tempScript.enemyName);

                tempScript.deathQuoteIdList = EnemyXMLParser.ReadDeathQuoteIdsFromXML(prefab.name);
                tempScript.InitEnemyObject();
                // The manager's DeactivateEnemy follows this back-reference to put the slot back
                // in the deactivated pool.
                tempScript.parentEnemyPrefab = this;
                tempPrefab.transform.parent = transform;

                tempPrefab.animation.enabled = false;

                
                enemyList.Add(tempScript);
                // Each instance is also listed in the manager's allEnemies, and its sign is given
                // to the gesture comparer together with the family.
                Accessor.EnemyManagerScript.allEnemies.Add(tempScript);

                Accessor.GestureComparer.AddGestureToList(tempScript.enemySign, family);
            }

        }
        
        // The child instances start hidden while the slot itself stays active; ScoreText is a
        // child, so it is switched back on after this call.
        gameObject.SetActiveImmediateChildren(false);        
        gameObject.SetActive(true);
        ScoreText.SetActive(true);      
    }

    private Enemy AddEnemyScript(GameObject tempObject, string enemyName)
    {
        var enemyType = EnemyXMLParser.ReadTypeFromXML(enemyName);
        switch (enemyType)
        {
            case EnemyTypeEnum.WalkingEnemy:
                return tempObject.AddComponent<WalkingEnemy>();
        }
        return null;
    }

    private void AddAnimationClips(GameObject tempObject, string enemyName)
    {
        var walk = (AnimationClip)Resources.Load("MirrorAnims/" + enemyName + "/walk_mirror", typeof(AnimationClip));
        tempObject.animation.AddClip(walk, "walk_mirror");
    }

    #region MonoBehaviour Method

    private void Update()
    {
    }

   #endregion

   #region Public Methods

    // Starts preparation of deactivated enemy
	public IEnumerator PreActivateEnemy(Enemy enemy, DirectionEnum enemyDirection, bool lifeSpark,bool spark, bool isTutorialEnemy, bool canRecoil, bool isBonusCertain, BonusTypeEnum certainBonusType)
    {
        // The slot is activated first, because Unity will not start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        activatedEnemy = enemy;
		// Because this yields on the nested coroutine, anything waiting on this one resumes only
		// after the enemy's own preactivation has finished.
		yield return StartCoroutine(enemy.PreactivateEnemy(enemyDirection, lifeSpark, spark, isTutorialEnemy, canRecoil, isBonusCertain, certainBonusType));
    }

    public void ActivateEnemy(Enemy enemy, Vector3 spawnPos, Vector3 targetPos)
    {
        enemy.ActivateEnemy(spawnPos, targetPos);        
    }

    // Resets the prefab when its enemy is deactivated.
    public void DeactivateEnemy()
    {
        // Only the position and the reference are reset; this code leaves the GameObject active.
        transform.position = Vector3.zero;
        activatedEnemy = null;
    }

   #endregion
}
