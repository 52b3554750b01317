/*
 * Each frame, splits the enemies in game into in-bounds and out-of-bounds sets against the ground
 * bounds, marks which in-bounds ones the camera sees, and removes recoil-capable out-of-bounds
 * enemies while the character is at an edge. The order in UpdateFrame matters, because the camera
 * check walks the in-bounds list and the pop check walks the out-of-bounds list, and both are
 * rebuilt first. SortEnemiesInQueues separately splits in-bounds enemies into left and right
 * queues by their side of the camera carrier.
 */
using UnityEngine;

public class SortEnemiesScript : MonoBehaviour {

	private float leftBoundX;
	private float rightBoundX;

	Plane[] planes;

	void Awake()
	{
		leftBoundX = Accessor.GroundLeftBound.transform.position.x;
		rightBoundX = Accessor.GroundRightBound.transform.position.x;
	}

	void Start()
	{
	}

	public void UpdateFrame()
	{
		CheckEnemiesInBounds();
		CheckEnemiesInCamera();
		CheckEnemiesToPop();
	}

	private void CheckEnemiesInCamera()
	{
		Accessor.EnemyCollector.enemiesOnScreen.Clear();

		planes = GeometryUtility.CalculateFrustumPlanes(Accessor.SceneManagerScript.MainCamera);

		foreach (Enemy enemy in Accessor.EnemyCollector.enemiesInBounds)
		{
			if (enemy.bodyObject.renderer.IsVisibleFrom(planes))
			{
				Accessor.EnemyCollector.enemiesOnScreen.Add(enemy);
				enemy.SetInCamera(true);

				// SEEN BY PLAYER -- START --
				if (!enemy.isSeenByPlayer)
				{
					// Counted once per enemy, when its body lies wholly between the camera frustum
					// bounds; both tests can hold only if the right bound's x is below the left
					// bound's.
					if (enemy.bodyMeshRenderer.bounds.max.x < Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x)
					{
						if (enemy.bodyMeshRenderer.bounds.min.x > Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x)
						{
							enemy.isSeenByPlayer = true;
							Accessor.EnemyCollector.enemyCountPlayerSeen++;
						}
					}
				}
				// SEEN BY PLAYER -- END --
			}
			else
			{
				enemy.SetInCamera(false);
			}
		}
	}

	private void CheckEnemiesInBounds()
	{
		Accessor.EnemyCollector.enemiesInBounds.Clear();
		Accessor.EnemyCollector.enemiesOutOfBounds.Clear();

		foreach (Enemy enemy in Accessor.EnemyCollector.enemiesInGame)
		{
			// In bounds means the widest renderer lies wholly between the ground bounds; anything
			// overlapping either edge goes to the out-of-bounds list.
			if (enemy.widestMeshRenderer.bounds.max.x < leftBoundX)
			{
				if (enemy.widestMeshRenderer.bounds.min.x > rightBoundX)
				{
					Accessor.EnemyCollector.enemiesInBounds.Add(enemy);
				}
				else
				{
					Accessor.EnemyCollector.enemiesOutOfBounds.Add(enemy);
				}
			}
			else
			{
				Accessor.EnemyCollector.enemiesOutOfBounds.Add(enemy);
			}
		}

		SortEnemiesInGameBounds();
	}

	private void CheckEnemiesToPop()
	{
		// Popping happens only when the character reports an edge direction.
		if (Accessor.CharacterGenericScript.CheckIfCharacterOnTheEdge() != DirectionEnum.None)
		{
			foreach (Enemy enemy in Accessor.EnemyCollector.enemiesOutOfBounds)
			{
				if (enemy.canRecoil)
				{
					Accessor.EnemyCollector.KillEnemy(enemy, KillType.Init);
					Accessor.EnemyCollector.RemoveFromEnemyList(enemy);
				}
			}
		}
	}

	public void SortEnemiesInQueues()
	{
		DistanceToCameraCenterComparer distanceToCameraCenterComparer = new DistanceToCameraCenterComparer();

		Accessor.EnemyCollector.leftEnemyQueue.Clear();
		Accessor.EnemyCollector.rightEnemyQueue.Clear();

		foreach (Enemy enemy in Accessor.EnemyCollector.enemiesInBounds)
		{
			enemy.UpdateDistanceToCameraCenter();

			// Enemies with a lower x than the carrier go to the right queue, matching bounds in
			// which right has the lower x.
			if (enemy.transform.position.x < Accessor.CameraCarrier.transform.position.x)
			{
				Accessor.EnemyCollector.rightEnemyQueue.Add(enemy);
			}
			else
			{
				Accessor.EnemyCollector.leftEnemyQueue.Add(enemy);
			}
		}

		Accessor.EnemyCollector.rightEnemyQueue.Sort(distanceToCameraCenterComparer);
		Accessor.EnemyCollector.leftEnemyQueue.Sort(distanceToCameraCenterComparer);

		// Keeps each queue from its last enemy between spawn points onward: if that enemy is at
		// index 2 of 5, indices 0 and 1 are dropped. If none is found, the queue is unchanged.
		for (int i = Accessor.EnemyCollector.rightEnemyQueue.Count - 1; i >= 0; i--)
		{
			if (Accessor.EnemyCollector.rightEnemyQueue[i].isBetweenSpawnPoints)
			{
				Accessor.EnemyCollector.rightEnemyQueue.RemoveRange(0, i);
				break;
			}
		}

		for (int i = Accessor.EnemyCollector.leftEnemyQueue.Count - 1; i >= 0; i--)
		{
			if (Accessor.EnemyCollector.leftEnemyQueue[i].isBetweenSpawnPoints)
			{
				Accessor.EnemyCollector.leftEnemyQueue.RemoveRange(0, i);
				break;
			}
		}
	}

	private void SortAllEnemiesInGame()
	{
		DistanceComparer distanceComparer = new DistanceComparer();

		Accessor.EnemyCollector.enemiesInGame.Sort(distanceComparer);
	}

	private void SortEnemiesInGameBounds()
	{
		DistanceComparer distanceComparer = new DistanceComparer();

		Accessor.EnemyCollector.enemiesInBounds.Sort(distanceComparer);
	}

	
}
