using UnityEngine;
using System.Collections;

/// <summary>
/// The walking enemy: walks by moveSpeed along its direction (Left is +x) each physics step while
/// active. The hero's entries push it back (Recoil) or slow it for a while (SlowDown); a frozen
/// enemy takes neither.
/// </summary>
public class WalkingEnemy : Enemy
{
	/// <summary>
	/// Seconds a recoil push takes.
	/// </summary>
	public float recoilDuration = 0.3f;

	/// <summary>
	/// Seconds a slowed enemy takes to get back to its full speed.
	/// </summary>
	public float slowDownRecoverDuration = 1.5f;

	private float _recoilDistance;
	private float _recoilTimer;

	private float _slowFactor = 1f;
	private float _slowTimer;

	/// <summary>
	/// Started by ActivateEnemy. Reads the transform every step, so moves made from outside (queue
	/// placement, the hero's entry) are kept; position always holds where the enemy is.
	/// </summary>
	public override IEnumerator MoveEnemy()
	{
		_recoilDistance = 0f;
		_recoilTimer = recoilDuration;
		_slowFactor = 1f;
		_slowTimer = slowDownRecoverDuration;

		while (gameObject.activeInHierarchy)
		{
			float step = Time.fixedDeltaTime;

			moveDirection = direction == DirectionEnum.Left ? new Vector3(1f, 0f, 0f) : new Vector3(-1f, 0f, 0f);

			Vector3 newPos = transform.position;
			newPos += moveDirection * moveSpeed * _slowFactor * step;
			newPos.x += RecoilStep(step);
			transform.position = newPos;
			position = newPos;

			RecoverFromSlowDown(step);

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Pushes the enemy in forceDirection (Left is +x) until its edge facing the hero lies between
	/// the two borders: minPosition, the recoil border near the hero, and maxPosition, the
	/// slow-down border further out. An enemy already beyond the recoil border is not moved.
	/// </summary>
	public override void Recoil(float minPosition, float maxPosition, DirectionEnum forceDirection)
	{
		if (!canRecoil || isFrozen || !gameObject.activeInHierarchy)
		{
			return;
		}

		float near = Mathf.Min(minPosition, maxPosition);
		float far = Mathf.Max(minPosition, maxPosition);
		float target = Random.Range(near, far);
		float distance;

		if (forceDirection == DirectionEnum.Left)
		{
			// Pushed toward +x: the edge facing the hero is the left one in world x.
			float edge = bodyMeshRenderer.bounds.min.x;
			if (edge >= minPosition)
			{
				return;
			}
			target = Mathf.Max(target, minPosition);
			distance = target - edge;
		}
		else
		{
			float edge = bodyMeshRenderer.bounds.max.x;
			if (edge <= minPosition)
			{
				return;
			}
			target = Mathf.Min(target, minPosition);
			distance = target - edge;
		}

		_recoilDistance = distance;
		_recoilTimer = 0f;
	}

	/// <summary>
	/// Slows the walk to percentage (0 to 1) of its speed; it then gets back to full speed over
	/// slowDownRecoverDuration.
	/// </summary>
	public override void SlowDown(float percentage)
	{
		if (isFrozen || moveSpeed == 0f)
		{
			return;
		}

		_slowFactor = Mathf.Clamp01(percentage);
		_slowTimer = 0f;
	}

	/// <summary>
	/// Hides the enemy and hands its holder back to the pool's rest position.
	/// </summary>
	public override void DeactivateEnemy()
	{
		StopAllCoroutines();

		_recoilDistance = 0f;
		_recoilTimer = recoilDuration;
		_slowFactor = 1f;
		_slowTimer = slowDownRecoverDuration;
		Accessor.EnemyCollector.enemiesInRecoilArea.Remove(gameObject);

		gameObject.SetActive(false);

		if (parentEnemyPrefab != null)
		{
			parentEnemyPrefab.DeactivateEnemy();
		}
	}

	/// <summary>
	/// The x the recoil moves this step: the recoil eases out over recoilDuration. Once no recoil
	/// runs, the enemy leaves the hero's recoil list and can kill him again.
	/// </summary>
	private float RecoilStep(float step)
	{
		if (_recoilTimer >= recoilDuration || recoilDuration <= 0f)
		{
			Accessor.EnemyCollector.enemiesInRecoilArea.Remove(gameObject);
			return 0f;
		}

		float before = EaseOut(_recoilTimer / recoilDuration);
		_recoilTimer = Mathf.Min(_recoilTimer + step, recoilDuration);
		float after = EaseOut(_recoilTimer / recoilDuration);

		return _recoilDistance * (after - before);
	}

	private void RecoverFromSlowDown(float step)
	{
		if (_slowFactor >= 1f)
		{
			return;
		}

		_slowTimer += step;
		if (slowDownRecoverDuration <= 0f || _slowTimer >= slowDownRecoverDuration)
		{
			_slowFactor = 1f;
		}
		else
		{
			_slowFactor = Mathf.Min(1f, _slowFactor + step / slowDownRecoverDuration);
		}
	}

	private static float EaseOut(float t)
	{
		float inverse = 1f - t;
		return 1f - inverse * inverse * inverse;
	}
}
