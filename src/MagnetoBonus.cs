using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     The concrete class that is derived from Bonus class
///     It is related to Magnet Bonus Type: for its time every star in play is pulled to the hero
///     (CollectableMagnetScript) and collected, and stars spawned meanwhile wait in
///     QueuedCollectables until the magnet takes them.
/// </summary>
public class MagnetoBonus : Bonus
{
	/// <summary>
	/// Stars spawned while the magnet is on; SpawnSparkScript adds them here instead of to the
	/// collectable collector.
	/// </summary>
	public List<ICollectable> QueuedCollectables;

	/// <summary>
	/// Seconds a queued star flies out before the magnet takes it.
	/// </summary>
	public float queuedCollectableDelay = 0.3f;

	/// <summary>
	/// The damping the pulled stars move with.
	/// </summary>
	public float magnetDampTime = 0.08f;

	bool isActive;

	void Awake()
	{
		bonusType = BonusTypeEnum.magnet;
		QueuedCollectables = new List<ICollectable>();
	}

	public override void SetPropertiesAcctoLvl()
	{
		// Level from PlayerPrefs key "magnet"; each level lengthens the magnet.
		BonusLevel = PlayerPrefs.GetInt("magnet");
		bonusModeTime = bonusBaseTime + BonusLevel * extraTimePerLevel;
	}

	public override void StartBonusMode()
	{
		// Picking a magnet again while one is on restarts it with a fresh timer.
		if (isActive)
		{
			RestartBonusMode();
		}
		else
		{
			isActive = true;
			StartCoroutine("WaitForBonusFinish");
			UseBonus();
		}
	}

	public override void RestartBonusMode()
	{
		StopCoroutine("WaitForBonusFinish");
		StartCoroutine("WaitForBonusFinish");
	}

	/// <summary>
	/// Pulls every star in play at once, then keeps the magnet on the hero and takes the queued
	/// stars while the bonus lasts.
	/// </summary>
	public override void UseBonus()
	{
		Accessor.CollectableMagnetScript.isActive = true;
		Accessor.CollectableMagnetScript.UseMagnet(GetMagnetCenter(), magnetDampTime);
		Accessor.SoundManagerScript.SetMagnetSound(true);
		Accessor.ParticleManagerScript.ActivateMagnetEffect();
		StopCoroutine("UseMagnet");
		StartCoroutine("UseMagnet");
	}

	private IEnumerator WaitForBonusFinish()
	{
		yield return new WaitForSeconds(bonusModeTime);
		FinishBonusMode();
	}

	private IEnumerator UseMagnet()
	{
		Dictionary<ICollectable, float> queuedTimes = new Dictionary<ICollectable, float>();
		while (isActive)
		{
			Vector3 center = GetMagnetCenter();
			Accessor.CollectableMagnetScript.magnetCenter2D = new Vector2(center.x, center.y);

			foreach (ICollectable collectable in QueuedCollectables.ToArray())
			{
				if (!queuedTimes.ContainsKey(collectable))
				{
					queuedTimes.Add(collectable, Time.time);
				}
				if (Time.time - queuedTimes[collectable] >= queuedCollectableDelay)
				{
					QueuedCollectables.Remove(collectable);
					queuedTimes.Remove(collectable);
					TakeCollectable(collectable);
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// A queued star still in play joins the collector's list and is pulled.
	/// </summary>
	private void TakeCollectable(ICollectable collectable)
	{
		if (HandToCollector(collectable))
		{
			collectable.Collected(magnetDampTime, 0, false);
		}
	}

	/// <summary>
	/// Lists a queued star with the collector unless it already left play (missed while queued);
	/// true when it is in play.
	/// </summary>
	private bool HandToCollector(ICollectable collectable)
	{
		if (!collectable.GetGameObject().activeSelf)
		{
			return false;
		}
		if (!Accessor.CollectableCollector.allCollectablesInGame.Contains(collectable))
		{
			Accessor.CollectableCollector.AddNewCollectableInGame(collectable);
		}
		return true;
	}

	public override void FinishBonusMode()
	{
		StopCoroutine("WaitForBonusFinish");
		StopCoroutine("UseMagnet");
		isActive = false;

		// Stars still waiting are handed to the collector like any other star.
		foreach (ICollectable collectable in QueuedCollectables.ToArray())
		{
			HandToCollector(collectable);
		}
		QueuedCollectables.Clear();

		Accessor.CollectableMagnetScript.isActive = false;
		Accessor.SoundManagerScript.SetMagnetSound(false);
		Accessor.ParticleManagerScript.DeactivateMagnetEffect();
		Accessor.BonusManagerScript.FinishBonusMode(this);
	}

	public override void SetShaker()
	{
		// The magnet pulls quietly: no camera shake.
	}

	/// <summary>
	/// The hero, or the monster he is in.
	/// </summary>
	private Vector3 GetMagnetCenter()
	{
		if (Accessor.CharacterScript.IsInEnemy)
		{
			return Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds.center;
		}
		return Accessor.CharacterGenericScript.lumBodyRenderer.bounds.center;
	}
}
