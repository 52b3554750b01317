/*
 * Converts game events into experience points and raises the user's multiplier when a threshold is
 * crossed. Experience and the multiplier are stored on Accessor.UserScript; only the next
 * threshold is kept here. InitNewGame must run before any experience is added, so that the
 * threshold matches the current multiplier.
 */
using UnityEngine;

public class ExperienceManagerScript : MonoBehaviour
{
    public int ScoreExp;
    public int EnemyKillExp;
    public int SmallStarExp;
    public int BigStarExp;
    public int BonusUsedExp;
    public int ObjectiveCompletedExp;

    /// <summary>
    /// Set true on a level-up and cleared only by InitNewGame, so it means a level-up happened at
    /// some point in this game.
    /// </summary>
    public bool IsReachedNextLevel;
    private int _expNeededForNextLevel;

    public void InitNewGame()
    {
        IsReachedNextLevel = false;
        CalculateTotalExperienceNeededForNextLevel();
    }

    /// <summary>
    /// Adds the per-event value times amount; for example 3 kills at EnemyKillExp 10 add 30. An
    /// enum value with no case here adds 0.
    /// </summary>
    public void IncreaseExperience(ExperienceEnum experienceEnum, int amount)
    {
        int targetExpCount = Accessor.UserScript.totalExperience;
        int selectedExpAmount = 0;

        switch (experienceEnum)
        {
            case ExperienceEnum.BigStar:
                selectedExpAmount = BigStarExp;
                break;
            case ExperienceEnum.BonusUsed:
                selectedExpAmount = BonusUsedExp;
                break;
            case ExperienceEnum.EnemyKill:
                selectedExpAmount = EnemyKillExp;
                break;
            case ExperienceEnum.ObjectiveCompleted:
                selectedExpAmount = ObjectiveCompletedExp;
                break;
            case ExperienceEnum.Score:
                selectedExpAmount = ScoreExp;
                break;
            case ExperienceEnum.SmallStar:
                selectedExpAmount = SmallStarExp;
                break;
        }
        targetExpCount = targetExpCount + (selectedExpAmount * amount);
        Accessor.UserScript.SetExperience(targetExpCount);

        // Only one level-up is checked per call, so a gain that passes two thresholds raises the
        // multiplier by one.
        CheckReachedNextLevel();
    }

    private void CheckReachedNextLevel()
    {
        if (Accessor.UserScript.totalExperience >= _expNeededForNextLevel)
        {
            IsReachedNextLevel = true;
            Accessor.UserScript.IncreaseMultiplier();

            // Must follow IncreaseMultiplier, because the threshold is computed from the
            // multiplier it has just raised.
            CalculateTotalExperienceNeededForNextLevel();
        }
    }

    private void CalculateTotalExperienceNeededForNextLevel()
    {
        int curMultiplier = Accessor.UserScript.multiplier;
        int targetMultiplier = curMultiplier + 1;

        // Evaluates m^4 - 4m^3 + 14m^2 - 20m + 25 for m = multiplier + 1. Multiplier 1 gives 16 -
        // 32 + 56 - 40 + 25 = 25; multiplier 2 gives 81 - 108 + 126 - 60 + 25 = 64.
        _expNeededForNextLevel = (int)Mathf.Pow(targetMultiplier, 4) - 4 * (int)Mathf.Pow(targetMultiplier, 3) + 14 * (int)Mathf.Pow(targetMultiplier, 2) - 20 * targetMultiplier + 25;
        Debug.Log("next level exp: " + _expNeededForNextLevel);
    }
}
