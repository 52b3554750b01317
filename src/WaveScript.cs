using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the survival stage's waves: each wave moves to the next map when asked, counts the level
/// up and starts the enemy and obstacle managers' wave; when the last enemy of a wave has left the
/// screen, the stage manager decides what follows (another wave, or the boss after
/// waveCountToChangeMap waves).
/// </summary>
public class WaveScript : MonoBehaviour
{
	/// <summary>
	/// Seconds a wave keeps spawning enemies.
	/// </summary>
	public float waveTime = 30f;

	/// <summary>
	/// Enemies spread over a wave at the default pace: one spawn every waveTime / minEnemyCount
	/// seconds.
	/// </summary>
	public int minEnemyCount = 10;

	/// <summary>
	/// Seconds an enemy takes to cross the camera width, picked between these two.
	/// </summary>
	public float minTimeForEnemyReachTarget = 8f;
	public float maxTimeForEnemyReachTarget = 12f;

	/// <summary>
	/// The wave being played in this run, counted from 1; 0 before the first wave.
	/// </summary>
	public int levelNumber;

	private int _killedEnemyThisWaveCount;

	public void InitNewGame()
	{
		// A wave still waiting to hand over belongs to the run that ended.
		StopAllCoroutines();
		levelNumber = 0;
		_killedEnemyThisWaveCount = 0;
	}

	/// <summary>
	/// Starts the next wave. setNewMap is set for the first wave after the bonus stage, which is
	/// played on the next map; prevStageType is the stage just left.
	/// </summary>
	public void NewWave(bool setNewMap, StageTypeEnum prevStageType)
	{
		StopAllCoroutines();

		if (setNewMap)
		{
			Accessor.MapManagerScript.SetNewMap(true, MapEnum.None);
			Accessor.MapManagerScript.SaveCurMap();
		}

		levelNumber++;
		_killedEnemyThisWaveCount = 0;

		Accessor.ObstacleManagerScript.NewWave();
		Accessor.EnemyManagerScript.NewWave(false);
	}

	/// <summary>
	/// Called on every kill the player makes in this wave.
	/// </summary>
	public void NewWavePhase()
	{
		_killedEnemyThisWaveCount++;
	}

	public int GetKilledEnemyThisWaveCount()
	{
		return _killedEnemyThisWaveCount;
	}

	/// <summary>
	/// Called by the enemy manager once the wave's time is over and no enemy is left on screen.
	/// The hand-over waits while the run is paused, in a revive offer or in a tutorial.
	/// </summary>
	public void WaveFinished()
	{
		StopCoroutine("ProceedWhenPlaying");
		StartCoroutine("ProceedWhenPlaying");
	}

	private IEnumerator ProceedWhenPlaying()
	{
		while (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring)
		{
			yield return null;
		}

		// A wave that ends after the run left the survival stage hands over nothing.
		if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage)
		{
			Accessor.StageManagerScript.ProceedToNextStage();
		}
	}
}
