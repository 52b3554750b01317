/*
 * Holds the enemy lists and drives enemy updates and removal. UpdateFrame steps every enemy in
 * enemiesInGame, plus the character's parent enemy while the character is inside one. KillEnemy
 * starts a death coroutine by kill type, credits the player unless the type is Init, and hands the
 * enemy to EnemyManagerScript for deactivation. Bulk removal iterates copies because each kill
 * removes from enemiesInGame. SetEnemyPositionsOutsideCamera packs the sorted left and right
 * queues against their spawn points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EnemyCollector : MonoBehaviour
{
	/// <summary>
	/// This is the largest x gap kept between neighbouring queued enemies when they are
	/// repositioned.
	/// </summary>
	public float maxDistanceBetweenEnemies;
	public List<Enemy> enemiesInGame;
	public List<Enemy> enemiesOnScreen;
	public List<Enemy> enemiesInBounds;
	public List<Enemy> enemiesOutOfBounds;
	public List<GameObject> enemiesInRecoilArea;

	public List<Enemy> leftEnemyQueue;
	public List<Enemy> rightEnemyQueue;
	public int enemyCountPlayerSeen;

	private void Awake ()
	{
        enemiesInGame = new List<Enemy>();
		enemiesOnScreen = new List<Enemy>();
		enemiesInBounds = new List<Enemy>();
		enemiesOutOfBounds = new List<Enemy>();
		enemiesInRecoilArea = new List<GameObject>();
		leftEnemyQueue = new List<Enemy>();
		rightEnemyQueue = new List<Enemy>();
	}

	private void Start ()
	{
	}

	public void UpdateFrame ()
	{
		// FixedUpdateFrame must not add to or remove from enemiesInGame, because this loop
		// enumerates the live list.
		foreach (Enemy curEnemy in enemiesInGame) {
			curEnemy.FixedUpdateFrame ();
		}

		if (Accessor.CharacterScript.IsInEnemy)
			Accessor.CharacterScript._curParentEnemy.FixedUpdateFrame ();
	}

	public void AddNewEnemyInGame (Enemy newEnemy)
	{
		enemiesInGame.Add (newEnemy);
	}

	public void RemoveEnemyFromAvailableEnemies (Enemy enemy)
	{
		enemiesInGame.Remove (enemy);
	}

	public void KillEnemy (Enemy enemy, KillType killType)
	{
		// ByPlayer and ByTime share KilledByPlayer; ByBonus uses KilledByOther. Init starts no
		// coroutine and gives no credit, so it removes enemies silently.
		switch (killType) {
		case KillType.ByPlayer:
		case KillType.ByTime:
			StartCoroutine (enemy.KilledByPlayer (killType));
			break;
		case KillType.ByBonus:
			StartCoroutine (enemy.KilledByOther ());
			break;
		}
		if (killType != KillType.Init)
			Accessor.PlayerScript.KilledEnemy (enemy);	
		
		RemoveEnemyFromGame (enemy);
		
	}
	
	public void CharacterLeftEnemy (Enemy enemy, KillType killType)
	{
		KillEnemy (enemy, killType);
	}

	public void InstantKill (Enemy enemy, KillType killType)
	{
		// Removal from the lists happens before the kill so that bulk loops see the enemy gone.
		RemoveFromEnemyList (enemy);
		CharacterLeftEnemy (enemy, killType);
	}

	public void RemoveEnemyFromGame (Enemy enemy)
	{
        Accessor.EnemyManagerScript.DeactivateEnemy(enemy);
	}

	public void RemoveFromEnemyList (Enemy enemy)
	{
		if (enemy != null) {
			enemiesInGame.Remove (enemy);
			enemiesInBounds.Remove (enemy);
		}
	}

	public void InitNewGame ()
	{
		DeactiveAllEnemies ();
	}

	public void DeactiveAllEnemies ()
	{
		// A copy is iterated because InstantKill removes each enemy from enemiesInGame.
		enemiesInGame.ToList().ForEach(e => InstantKill(e, KillType.Init));
		enemiesInGame.Clear ();
	}

	public void FinishGameScene ()
	{
		DeactiveAllEnemies ();
	}

	public IEnumerator PopAllEnemies ()
	{
		foreach (Enemy enemy in enemiesInGame.ToList()) {
			// The coroutine pops one enemy per frame, skipping any enemy already removed elsewhere
			// between frames.
			if (!enemiesInGame.Contains (enemy))
				continue;
			InstantKill (enemy, KillType.ByBonus);
			yield return null;
		}
		enemiesInGame.Clear ();
	}

	public void SetEnemyPositionsOutsideCamera ()
	{
		Accessor.SortEnemiesScript.SortEnemiesInQueues ();
		
		Vector3 newPos;
		float curDistance;
		List<float> differences = new List<float> ();		
		// All gaps are measured before anything moves, so the original spacing survives the
		// repositioning.
		for (int i = 1; i < leftEnemyQueue.Count; i++) {
			differences.Add ((leftEnemyQueue [i]).transform.position.x - (leftEnemyQueue [i - 1]).transform.position.x);
		}
		if (leftEnemyQueue.Count > 0) {
			curDistance = leftEnemyQueue [0].transform.position.x - Accessor.SpawnPointsLeft.transform.position.x;
			
			// When the front enemy is more than its half-width from the left spawn point, its
			// bounds' left edge is placed on the spawn point. With spawn -10, position 0, bounds
			// center 0.5 and extents 1, the new x is -10 + 1 - 0.5 = -9.5.
			if (curDistance > leftEnemyQueue[0].bodyMeshRenderer.bounds.extents.x) {
				newPos = leftEnemyQueue [0].transform.position;
				newPos.x = Accessor.SpawnPointsLeft.transform.position.x + leftEnemyQueue[0].bodyMeshRenderer.bounds.extents.x - (leftEnemyQueue[0].bodyMeshRenderer.bounds.center.x - leftEnemyQueue [0].transform.position.x);
				leftEnemyQueue [0].transform.position = newPos;
			}
				
			
			// Each follower is placed from its already moved predecessor, keeping the original gap
			// but capping it. Gaps [3, 8] with a maximum of 5 give offsets of 3 and then 5.
			for (int i = 1; i < leftEnemyQueue.Count; i++) {
				if (differences [i - 1] > maxDistanceBetweenEnemies) {
					newPos = leftEnemyQueue [i].transform.position;
					newPos.x = leftEnemyQueue [i - 1].transform.position.x + maxDistanceBetweenEnemies;
					leftEnemyQueue [i].transform.position = newPos;
				} else {
					newPos = leftEnemyQueue [i].transform.position;
					newPos.x = leftEnemyQueue [i - 1].transform.position.x + differences [i - 1];
					leftEnemyQueue [i].transform.position = newPos;
				}
			}
		}

		differences.Clear ();
		for (int i = 1; i < rightEnemyQueue.Count; i++) {
			// The right side mirrors the left: gaps are measured leftward, the front enemy's right
			// bounds edge meets the right spawn point, and offsets are subtracted.
			differences.Add (-(rightEnemyQueue [i]).transform.position.x + (rightEnemyQueue [i - 1]).transform.position.x);
		}
		if (rightEnemyQueue.Count > 0) {			
			curDistance = -rightEnemyQueue [0].transform.position.x + Accessor.SpawnPointsRight.transform.position.x;
			
			if (curDistance > rightEnemyQueue[0].bodyMeshRenderer.bounds.extents.x) {
				newPos = rightEnemyQueue [0].transform.position;
				newPos.x = Accessor.SpawnPointsRight.transform.position.x - rightEnemyQueue[0].bodyMeshRenderer.bounds.extents.x - (rightEnemyQueue[0].bodyMeshRenderer.bounds.center.x - rightEnemyQueue [0].transform.position.x);
				rightEnemyQueue [0].transform.position = newPos;
			}
			
			for (int i = 1; i < rightEnemyQueue.Count; i++) {
				if (differences [i - 1] > maxDistanceBetweenEnemies) {
					newPos = rightEnemyQueue [i].transform.position;
					newPos.x = rightEnemyQueue [i - 1].transform.position.x - maxDistanceBetweenEnemies;
					rightEnemyQueue [i].transform.position = newPos;
				} else {
					newPos = rightEnemyQueue [i].transform.position;
					newPos.x = rightEnemyQueue [i - 1].transform.position.x - differences [i - 1];
					rightEnemyQueue [i].transform.position = newPos;
				}
			}
		}
	}
}
