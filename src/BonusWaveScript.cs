using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns bonus sparks repeatedly for waveTime seconds, then advances the stage.
/// </summary>
public class BonusWaveScript : MonoBehaviour {

	public float waveTime;
	public float spawnDelayTime;

	private float waveStartTime;
	private float waveRemTime;

	// Call this in StageManagerScript to initialise the bonus wave
	public void StartBonusWave()
	{
		// Set initial wave times
		waveStartTime = Time.time;
		waveRemTime = waveTime;

		// Start spawning sparks until time overs
		StartCoroutine(SpawnNewSpark());
	}

	public void FinishGameScene()
	{
		// Stops the spawn loop before it can reach ProceedToNextStage.
		StopAllCoroutines();
	}
	
	// Pop-up new spark continously until the wave is over
	IEnumerator SpawnNewSpark()
	{
		float prevTime = waveStartTime;
		while (waveRemTime > 0.0f) 
		{
			// Calculate remaining time
			float curTime = Time.time;
			// Elapsed time comes from Time.time differences, so the wave lasts about waveTime, and
			// at least one spark always spawns.
			waveRemTime -= (curTime - prevTime);
			prevTime = curTime;

			//Activate spark as much as it is needed
			Accessor.SpawnSparkScript.SpawnBonusSpark();
			// A spawnDelayTime of 0 spawns once per frame.
			yield return new WaitForSeconds(spawnDelayTime);
		}

		// The wave is over, now proceed to the next stage, which will be bossfight
		Accessor.StageManagerScript.ProceedToNextStage();
	}
}
