/*
 * Tracks one run's player stats, namely score, sparks, life sparks, kills, response time and a
 * countdown life timer, and pushes changes to the game UI and to the objective and achievement
 * checks. Awake copies the saved per-map kill counts; InitNewGame resets the run and starts the
 * timer; UpdateFrame, called from outside each frame, ticks the timer and response time and reads
 * the debug key. Enemy hits and kills feed wave, spawn and unlock logic, and Revive refills the
 * timer while charging saved sparks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls player's score and spark numbers.
/// Manages the timer.
/// </summary>
public class PlayerScript : MonoBehaviour
{
	public int defaultPlayerLifeTime;
	
	public int successCount;
	public float totalResponseTimeInCurWave;
	public float lastKillTime;
    public int defaultReviveSparkAmount;

	#region PRIVATE_VARIABLES
	int scoreCoef = 1;

	private int score;
	public int sparkAmount;
	public int lifeSparkAmount;
	public int bonusAmount;
	
	public float remainingLifeTime;
	
	public List<int> totalKilledEnemyList;

	public Dictionary<EnemyNameEnum, int> EnemyKillCount;
	public List<EnemyNameEnum> LastKills;

	private bool isPlayerLifeTimeActive;

	private float totalLifeTime;

	private int multiplier;

	private int _sparkLevel;

    private int _reviveCountInThisGame;
    
    public float curStartingLifeTime;
    public float curResponseTime;
    public float prevResponseTime;

	#endregion

	void Awake()
	{
		defaultPlayerLifeTime = Accessor.SurvivalStageSettingsScript.PlayerLifeTime;
		totalKilledEnemyList = new List<int>();
		// Element-by-element copy into a new list, so per-run increments leave the user's list
		// untouched.
		for (int i = 0; i < Accessor.UserScript.totalKillCountList.Count; i++)
		{
			totalKilledEnemyList.Add(Accessor.UserScript.totalKillCountList[i]);
		}

		EnemyKillCount = new Dictionary<EnemyNameEnum, int>();
		LastKills = new List<EnemyNameEnum>();
	}

	public void UpdateFrame()
	{
		UpdatePlayerLifeTime();
		UpdateResponseTime();
		CheckInput();
	}

	private void CheckInput()
	{

		// Pressing S counts as collecting one spark.
		if (Input.GetKeyDown(KeyCode.S))
		{
			CollectedSpark();
		}
	}
	
	/// <summary>
	/// Inits the player life time.
	/// Player's stats are also reinitialized.
	/// </summary>
	public void InitNewGame()
	{
		successCount = 0;
		score = 0;
		sparkAmount = 0;
		scoreCoef = 1;

		// The same value becomes both the countdown and the cap used by life sparks and Revive.
		remainingLifeTime = curStartingLifeTime = SetPlayerLifeTime();

		totalLifeTime = 0;

        _reviveCountInThisGame = 0;

		Accessor.UIManagerScript.gameUIScript.timerScript.ActivateTimer();
		ResumePlayerLifeTime();
		Accessor.UIManagerScript.gameUIScript.UpdateTimerText(remainingLifeTime);

		multiplier = Accessor.UserScript.multiplier; // multiplier
		
		SetSparkLevel();
	}

	private float SetPlayerLifeTime()
	{
		// Each upgrade level adds a third of the default time: with a default of 60 and level 1
		// the unit is 10 and the result is (6 + 2) × 10 = 80. With no saved level GetInt returns 0
		// and the default is kept.
		float unitLifeTime = defaultPlayerLifeTime / 6f;
		int diff = PlayerPrefs.GetInt("bullet_time");
		return (6 + 2 * diff) * unitLifeTime;
	}

	private void SetSparkLevel()
	{
        // Sparks added per collected spark; a saved level of 0 or no key gives 1.
        _sparkLevel = PlayerPrefs.GetInt("starry") + 1;
	}
	
	public void SetNewWavePhase()
	{
		Accessor.WaveScript.NewWavePhase();	
	}

    #region LIFE_TIME
	/// <summary>
	/// Updates the player life time.
	/// </summary>
	private void UpdatePlayerLifeTime()
	{
		if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
		{
			// Counts down only in survival, only while an enemy is on screen, and only when the
			// timer is not paused.
			if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage 
				&& Accessor.EnemyCollector.enemiesOnScreen.Count > 0
				&& isPlayerLifeTimeActive)
			{
				remainingLifeTime -= Time.deltaTime;
				if (remainingLifeTime <= 0)
				{
					Accessor.StageManagerScript.GameOver(GameOverReason.Time);
				}
			}
		}
		if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
		{
			// Survival time counts only during real play, not the tutorial, and is re-sent to the
			// objectives every frame.
			totalLifeTime += Time.deltaTime;
			SendMessageToObjectiveManager(totalLifeTime, ObjectiveCategoryEnum.Live_X_Seconds);
		}

        // The timer text stops updating once the countdown reaches zero.
        if (remainingLifeTime > 0)
        {
            Accessor.UIManagerScript.gameUIScript.UpdateTimerText(remainingLifeTime);
        }
	}

	public void ResetPlayerLifeTime()
	{
		remainingLifeTime = curStartingLifeTime;
	}

	public void StopPlayerLifeTime()
	{
		isPlayerLifeTimeActive = false;
	}

	public void ResumePlayerLifeTime()
	{
		isPlayerLifeTimeActive = true;
	}
	#endregion 

	/// <summary>
	/// Call when player gets into a monomon (with red light).
	/// </summary>
	public Enemy ActionSuccessEnemy(Enemy enemy)
	{
		successCount++;
		// Each success also advances the wave phase, closes the current response-time sample and
		// lets the spawn timing adjust.
		Enemy brainwashedEnemy = Accessor.CharacterScript.CheckAndGetIntoEnemy(enemy);

		enemy.HitByPlayer();
		SetNewWavePhase();
		RestartresponseTime();
		Accessor.EnemyManagerScript.AdjustSpawnTime();

		return brainwashedEnemy;
	}

	/// <summary>
	/// Call when entering enterable (boss stage)
	/// </summary>
	public IEnterable ActionSuccess(IEnterable enterable, bool bringToFront = true)
	{
		IEnterable entered = Accessor.BossStageMainManagerScript.curCharacterBossScript.CheckAndEnterEnterable(enterable, bringToFront);

		// CharacterEntered runs on the requested enterable whenever it is non-null, whatever the
		// enter call returned.
		if (enterable != null)
		{
			enterable.CharacterEntered();
		}

		return entered;
	}

	public void KilledEnemy(Enemy enemy)
	{
		if (EnemyKillCount.ContainsKey(enemy.enemyName))
		{
			EnemyKillCount[enemy.enemyName]++;
		}
		else
		{
			EnemyKillCount.Add(enemy.enemyName, 1);
		}

		// Sliding window of the latest kill names for the same-kind streak check: once longer than
		// AchievementMaxLastKill, the oldest entry is dropped.
		LastKills.Add(enemy.enemyName);
		if (LastKills.Count > Accessor.SurvivalStageSettingsScript.AchievementMaxLastKill)
		{
			LastKills.RemoveAt(0);
		}

		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Mon_Kills, new KeyValuePair<EnemyNameEnum, int>(enemy.enemyName, EnemyKillCount[enemy.enemyName]));
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Total_Kills);
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Same_Kills, LastKills);

		SendMessageToObjectiveManager(null, ObjectiveCategoryEnum.Kill_X_Monomons);
		// The plain kill objective counts in any state; the per-kind objective counts only during
		// real play.
		if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
		{
			SendMessageToObjectiveManager(enemy.enemyName, ObjectiveCategoryEnum.Mon_Kills);
		}

		KilledEnemy();
	}

	public void KilledEnemy()
	{
		// Map values are used one-based, so map 1 updates index 0.
		totalKilledEnemyList[(int)Accessor.MapManagerScript.curMap - 1]++;

		Accessor.CharacterUnlockScript.CheckUnlockCharacter();
		Accessor.CharacterUnlockScript.CheckUnlockObstacle();
	}

	private void SendMessageToObjectiveManager(object obj, ObjectiveCategoryEnum category)
	{
		Accessor.ObjectiveManagerScript.CheckObjectives(category, obj);
	}

	#region SCORE_SPARK_BONUS
	/// <summary>
	/// Sets the score and updates the text (new score text estimation is also sent)
	/// </summary>
	/// <returns>The score.</returns>
	public int SetScore()
	{
		int comboCoef = Accessor.ComboManagerScript.GetComboCoef();

		// Integer division means each full 100 sparks adds 1 to the base. With 250 sparks, combo
		// 2, coefficient 1 and multiplier 1, the gain is 3 × 2 × 1 × 1 = 6.
		int scoreEarned = (1 + sparkAmount / 100) * comboCoef * scoreCoef * multiplier;

		score += scoreEarned;
		Accessor.UIManagerScript.gameUIScript.UpdateScoreText(score);

		return scoreEarned;
	}

	public void SetScore(int score)
	{
		this.score = score;
		Accessor.UIManagerScript.gameUIScript.UpdateScoreText(score);
	}

	public void SetScoreCoef(int value)
	{
		scoreCoef = value;
	}
	
	/// <summary>
	/// Call when a star has been collected.
	/// Star amount is also counted in another place.
	/// </summary>
	public void CollectedSpark()
	{
		Accessor.SoundManagerScript.PlayStarCollected();

		sparkAmount += _sparkLevel;
		Accessor.UIManagerScript.gameUIScript.UpdateStarText(sparkAmount);

		SendMessageToObjectiveManager(null, ObjectiveCategoryEnum.Collect_X_Stars);
		if (Accessor.StageManagerScript.curStageType == StageTypeEnum.BonusStage)
		{
			SendMessageToObjectiveManager(null, ObjectiveCategoryEnum.Collect_X_Stars_InBonusStage);
		}
	}

	public void CollectedLifeSpark()
	{
		Accessor.SoundManagerScript.PlayStarCollected();

		Accessor.CharacterScript.IncreaseFeverPoint();

		lifeSparkAmount++;
		remainingLifeTime += Accessor.LifeSparkManagerScript.lifeSparkTimeBonus;
        // Bonus time cannot lift the countdown above its starting value.
        if (remainingLifeTime > curStartingLifeTime)
        {
            remainingLifeTime = curStartingLifeTime;
        }
	}

	public void CollectedBonus()
	{
		bonusAmount++;
	}

	public int GetScore()
	{
		return score;
	}

	public int GetSpark()
	{
		return sparkAmount;
	}

	#endregion SCORE_SPARK_BONUS
	
	public void GameOver()
	{
		SendMessageToObjectiveManager(Accessor.CharacterScript.EnemyKilledLum, ObjectiveCategoryEnum.Get_Killed_By);
	}

	public void Revive()
	{
        _reviveCountInThisGame++;
        
        // Below half, the timer refills to half; at half or more, it refills fully.
        if (remainingLifeTime < curStartingLifeTime / 2f)
        {
            remainingLifeTime = curStartingLifeTime / 2f;
        }
        else
        {
            remainingLifeTime = curStartingLifeTime;
        }

		Accessor.UIManagerScript.gameUIScript.timerScript.ActivateTimer();

        // decrease sparks
        int reviveCost = _reviveCountInThisGame * defaultReviveSparkAmount * Accessor.WaveScript.levelNumber;
        // Cost grows with each revive in this game and with the level, capped at 1500: a second
        // revive at 10 sparks per revive on level 3 costs 2 × 10 × 3 = 60.
        if (reviveCost > 1500)
        {
            reviveCost = 1500;
        }
        int totalSparks = Accessor.UserScript.totalSparkCount;
        totalSparks -= reviveCost;
        Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", totalSparks);
        Accessor.UserScript.SetTotalSparkCount(totalSparks);
	}
    
    public int GetReviveCost()
    {
        // Uses the count plus one, so it quotes what the next Revive would charge at the current
        // level.
        int cost = (_reviveCountInThisGame + 1) * defaultReviveSparkAmount * Accessor.WaveScript.levelNumber;
        if (cost > 1500)
        {
            return 1500;
        }
        else
        {
            return cost;
        }
    }

	#region RESPONSE_TIME
	private void RestartresponseTime()
	{
		prevResponseTime = curResponseTime;
		// The previous sample is held at no less than 0.5, while the wave total receives the raw
		// value.
		if (prevResponseTime < 0.5f)
		{
			prevResponseTime = 0.5f;
		}
		totalResponseTimeInCurWave += curResponseTime;
		curResponseTime = 0;
	}

	private void UpdateResponseTime()
	{
		// Accumulates only while an enemy is visible during survival play.
		if (Accessor.EnemyCollector.enemiesOnScreen.Count > 0 && Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring && Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage)
		{
			curResponseTime += Time.deltaTime;
		}
	}
    #endregion
}
