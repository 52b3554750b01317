/*
 * Plays the game-over sequence as chained coroutines. StartProgress clears flags and starts
 * GameOverProgress beside CheckStepSkip, which polls for a press each frame. GameOverProgress
 * submits the score when signed in and advances a stored game-over counter. It then awaits each
 * step in turn: multiplier check, score move, star, leaderboard icons, best-score badge,
 * screenshot and buttons, ending in StopProgress. Each step records itself through SetCurrentStep;
 * a tap stops the task held in _gameOverProgressTask and SkipStep snaps that step's elements into
 * place. StopProgress saves user prefs, sets isProgressFinished and stops every coroutine on this
 * behaviour.
 */
using System.Collections;

using UnityEngine;

public class GameOverProgressScript : MonoBehaviour 
{
    /// <summary>
    /// Game-over cycle length: with 3, every third game over shows the companions popup and the
    /// other two advance interstitial progress.
    /// </summary>
    public static int GAMEOVERSNEEDED = 3;
    public tk2dTextMesh rewardText;

    bool isProgressFinished;
    /// <summary>
    /// Set on the first tap within a step and cleared by SetCurrentStep, so each step is skipped at
    /// most once.
    /// </summary>
    bool _isStepSkipped;
    StepEnum _currentStepEnum;
    bool _isMissionBonusWon;
    int _totalStar;
    /// <summary>
    /// Tasks a tap can stop: this one holds whichever step's move or count is skippable, the next
    /// two the replay and home button moves.
    /// </summary>
    Task _gameOverProgressTask;
    Task _gameOverProgressTask2;
    Task _gameOverProgressTask3;
    int _totalGameOver;

    public void StartProgress()
    {
        // Cleared so a tap early in this run cannot stop a task left over from the last run.
        _gameOverProgressTask = null;
        _gameOverProgressTask2 = null;

        _isMissionBonusWon = false;
        isProgressFinished = false;

        _totalGameOver++;

        // The skip poll starts first and runs beside the sequence until isProgressFinished is set.
        StartCoroutine(CheckStepSkip());
        StartCoroutine(GameOverProgress());
    }

    IEnumerator GameOverProgress()
    {
        if (Prime31.PlayGameServices.isSignedIn())
        {
            // The score is cast to long for submitScore and only sent while signed in to Play
            // Games Services.
            Prime31.PlayGameServices.submitScore("YOUR_LEADERBOARD_ID", (long)Accessor.PlayerScript.GetScore(), string.Empty);
        }

        // The count is kept in PlayerPrefs, so the cycle carries over between sessions. With 3
        // needed, stored values 0, 1 step to 1, 2, and a stored 2 or more resets to 0 with the
        // popup.
        _totalGameOver = PlayerPrefs.GetInt("TotalGameOvers", 0);

        if (_totalGameOver < GAMEOVERSNEEDED - 1)
        {
            _totalGameOver++;

            AdvertisementManager.ProcessInterstitialProgress();
        }
        else
        {
            _totalGameOver = 0;

            // The popup is awaited, so the steps below wait for its coroutine; the interstitial
            // branch carries on at once.
            yield return StartCoroutine(Accessor.UIManagerScript.popUpManager.ActivatePopUp(PopUpReasonEnum.checkCompanions));
        }

        // Written before the steps run, so the cycle advances even if a later step is cut short.
        PlayerPrefs.SetInt("TotalGameOvers", _totalGameOver);

        yield return StartCoroutine(ShowMultiplierStep());

        Accessor.UIManagerScript.gameUIScript.CheckLevelText();

        yield return StartCoroutine(MoveHighScoreStep());
        yield return StartCoroutine(ShowStarEndGame());
        yield return StartCoroutine(ShowLeaderboards());
        yield return StartCoroutine(MoveBestScoreBadge());

        Accessor.UIManagerScript.gameUIScript.CheckBestText();

        yield return StartCoroutine(MoveScreenShotStep());
        
        yield return StartCoroutine(MoveButtonsStep());

        StopProgress();
    }

    private IEnumerator MoveHighScoreStep()
    {
        SetCurrentStep(StepEnum.MoveHighScoreStep);
        // No callback is passed, so this move records no task and a tap during it stops nothing.
        yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.scoreObjectEndgame, ButtonMovePos.OriginalPos, null, true));
    }

    private IEnumerator ShowStarEndGame()
    {
        SetCurrentStep(StepEnum.ShowStarEndGame);
        yield return new WaitForSeconds(0.5f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Star_Endgame).ActivateUIElement();
    }

    private IEnumerator ShowLeaderboards()
    {
        SetCurrentStep(StepEnum.ShowLeaderboards);
        yield return new WaitForSeconds(0.5f);

        UIElement button = Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCButton);
        button.SetAlpha(0f);
        button.ActivateUIElement();
        // The button fade is not awaited; the five icons appear 0.15 to 0.2s apart while it runs,
        // and the step lasts about 2.8s in all (0.5 + 4×0.15 + 0.2 + 1.5).
        StartCoroutine(button.Fade(1f, 1f));

        yield return new WaitForSeconds(0.15f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCSpidey).ActivateUIElement();

        yield return new WaitForSeconds(0.15f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCBat).ActivateUIElement();

        yield return new WaitForSeconds(0.15f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCCrow).ActivateUIElement();

        yield return new WaitForSeconds(0.15f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCVader).ActivateUIElement();

        yield return new WaitForSeconds(0.2f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCViking).ActivateUIElement();

        yield return new WaitForSeconds(1.5f);
    }

    private IEnumerator CountStarStep()
    {
        yield return new WaitForSeconds(0.5f);

        SetCurrentStep(StepEnum.CountStarStep);

        // Storing the count as _gameOverProgressTask lets a tap stop it, after which
        // SkipCountStarStep shows the final numbers.
        _gameOverProgressTask = new Task(CalculateSpark());
        yield return StartCoroutine(_gameOverProgressTask.task.StartAndWait());
    }

    private IEnumerator ShowMultiplierStep()
    {
        yield return new WaitForSeconds(0.5f);

        SetCurrentStep(StepEnum.ShowMultiplierStep);

        yield return StartCoroutine(CheckMultiplier());
    }

    public IEnumerator CountRewardStarStep(int reward)
    {
        SetCurrentStep(StepEnum.CountMultiplierStarStep);

        yield return StartCoroutine(CalculateRewardStar(reward));
    }

    private IEnumerator MoveBestScoreBadge()
    {
        yield return new WaitForSeconds(0.5f);

        SetCurrentStep(StepEnum.MoveBestScoreBadge);
        yield return StartCoroutine(CheckHighScore());
    }

    private IEnumerator MoveButtonsStep()
    {
        Accessor.UIManagerScript.gameUIScript.CalculateShopNotificationAmount();

        yield return new WaitForSeconds(0.5f);
        SetCurrentStep(StepEnum.MoveButtonsStep);
        // Replay and home moves hand back their tasks for the skip poll and the promo move hands
        // back none; the step waits only on the shoppe move, whose task is the one that leads to
        // SkipStep.
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonReplay, ButtonMovePos.OriginalPos, result => _gameOverProgressTask2 = result));
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonHome, ButtonMovePos.OriginalPos, result => _gameOverProgressTask3 = result));
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.JellyPromoteGameOver, ButtonMovePos.OriginalPos));
        yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonShoppe, ButtonMovePos.OriginalPos, 
            result => _gameOverProgressTask = result));
    }

    private IEnumerator MoveScreenShotStep()
    {
        yield return new WaitForSeconds(0.5f);
        SetCurrentStep(StepEnum.ShowScreenShotStep);
        yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.SSPlane, ButtonMovePos.OriginalPos));
    }
    
    /// <summary>
    /// Counts the run's sparks down on the end-game star text, three per 0.01s wait, so 7 sparks
    /// show 4, 1, then 0; the loop also ends once isProgressFinished is set.
    /// </summary>
    public IEnumerator CalculateSpark()
    {
        UIElementTextMesh starEndGame = (UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Star_Endgame);

        int sparkCount = Accessor.PlayerScript.sparkAmount;
        int totalSparkAmount = Accessor.UserScript.totalSparkCount;

        while (!isProgressFinished && sparkCount > 0)
        {            
            CountSpark(ref sparkCount, ref totalSparkAmount, starEndGame.TextMeshes[0]);

            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Counts only when CheckMultiplier marked the objective complete. The reward counts down on
    /// rewardText three per frame, so 10 shows 7, 4, 1, 0; the star text then shows run sparks plus
    /// reward, such as 25 + 10 = 35.
    /// </summary>
    public IEnumerator CalculateRewardStar(int reward)
    {
        if (_isMissionBonusWon)
        {
            // spark compute

            int sparkCount = reward;
            int totalSparkAmount = Accessor.UserScript.totalSparkCount + Accessor.PlayerScript.sparkAmount;

            // The reward is added to the user total up front, so it is kept even if the count
            // below is stopped early.
            Accessor.UserScript.totalSparkCount += sparkCount;

            while (!isProgressFinished && sparkCount > 0)
            {
                CountSpark(ref sparkCount, ref totalSparkAmount, rewardText);

                yield return null;
            }

            UIElementTextMesh starEndGame = (UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Star_Endgame);

            starEndGame.SetTexts((Accessor.PlayerScript.sparkAmount + reward).ToString());
        }
    }

    /// <summary>
    /// Moves up to three units from sparkCount to totalSparkAmount without going below zero, then
    /// shows the remaining sparkCount; with 2 left it moves 2 and shows 0.
    /// </summary>
    private void CountSpark(ref int sparkCount, ref int totalSparkAmount, tk2dTextMesh textMesh)
    {
        for (int i = 0; i < 3; i++)
        {
            if (sparkCount > 0)
            {
                sparkCount--;
                totalSparkAmount++;
            }
        }

        textMesh.text = sparkCount.ToString();
    }

    private void CountExperiencePoints(int targetExperiencePoint)
    {
    }

    public IEnumerator CheckMultiplier()
    {
        if (Accessor.ObjectiveManagerScript.isObjectiveCompleted)
        {
            // Set before the popup so a later CalculateRewardStar will count the reward.
            _isMissionBonusWon = true;

            yield return StartCoroutine(Accessor.UIManagerScript.popUpManager.ActivatePopUp(PopUpReasonEnum.objectiveCompleted));
        }
    }

    public IEnumerator CheckHighScore()
    {
        if (Accessor.UserScript.CheckHighScore())
        {
            // Only a new high score moves the badge; storing its task lets a tap stop the move and
            // SkipBestScoreBadgeStep place the badge.
            yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.AllTimeBest, ButtonMovePos.OriginalPos, result => _gameOverProgressTask = result));
        }
    }

    public void StopProgress()
    {
        Accessor.UserScript.SetUserPrefs();

        // StopAllCoroutines also halts the caller when GameOverProgress calls this as its last
        // step, so nothing in that coroutine runs after it.
        isProgressFinished = true;

        StopAllCoroutines();
    }

    private IEnumerator CheckStepSkip()
    {
        while (!isProgressFinished)
        {
            if (!_isStepSkipped && CheckInput())
            {
                _isStepSkipped = true;

                // The replay move is stopped on any skip tap once it is set; SkipStep runs only
                // when the main task exists, so taps before CheckHighScore or MoveButtonsStep
                // store one change nothing.
                if (_gameOverProgressTask2 != null)
                {
                    _gameOverProgressTask2.Stop();
                }

                if (_gameOverProgressTask != null)
                {
                    _gameOverProgressTask.Stop();
                    SkipStep();
                }
            }

            yield return null;
        }
    }

    private void SkipStep()
    {
        // Steps without a case here (score move, star, leaderboards, screenshot) have nothing to
        // snap into place.
        switch (_currentStepEnum)
        {
            case StepEnum.CountStarStep:

                SkipCountStarStep();
                break;

            case StepEnum.ShowMultiplierStep:

                SkipShowMultiplierStep();
                break;

            case StepEnum.CountMultiplierStarStep:

                SkipCountMultiplierStarStep();
                break;

            case StepEnum.MoveBestScoreBadge:

                SkipBestScoreBadgeStep();
                break;

            case StepEnum.MoveButtonsStep:

                SkipMoveButtonsStep();
                break;
        }
    }

    private void SkipCountStarStep()
    {
        ((UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Star_Endgame)).SetTexts(0.ToString());
        // Zero is where the countdown ends; the total text gets the user total plus this run's
        // sparks.
        Accessor.UIManagerScript.gameUIScript.UpdateStarText(Accessor.UserScript.totalSparkCount + Accessor.PlayerScript.sparkAmount);
    }

    private void SkipShowMultiplierStep()
    {
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MissionBadge).SetToSpecificPos(ButtonMovePos.OriginalPos);
    }

    private void SkipCountMultiplierStarStep()
    {
    }

    private void SkipBestScoreBadgeStep()
    {
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.AllTimeBest).SetToSpecificPos(ButtonMovePos.OriginalPos);
    }

    /// <summary>
    /// All three buttons land at their original positions, the same place MoveButtonsStep sends
    /// them.
    /// </summary>
    private void SkipMoveButtonsStep()
    {
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ButtonReplay).SetToSpecificPos(ButtonMovePos.OriginalPos);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ButtonShoppe).SetToSpecificPos(ButtonMovePos.OriginalPos);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ButtonHome).SetToSpecificPos(ButtonMovePos.OriginalPos);
    }

    private bool CheckInput()
    {
        // True only on the frame the primary button goes down, so holding it does not count as new
        // taps.
        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each step calls this at its start, which re-arms the one-tap skip for that step.
    /// </summary>
    public void SetCurrentStep(StepEnum step)
    {
        _isStepSkipped = false;
        _currentStepEnum = step;
    }
}
