/*
 * Picks and drives at most one companion per game. Awake hides every companion object. InitNewGame
 * reads the user's companion name, finds the matching entry in companionBaseList and runs its
 * two-step start. GameOver or FinishGameScene passes the end of the game to the companion and
 * drops the reference, after which pause and resume calls do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CompanionManager : MonoBehaviour {
    public List<CompanionBase> companionBaseList;

    public string curCompanionString;

    private bool _isCompanionActive;
    
    private CompanionBase _activeCompanion;

    void Awake() {
        DeactivateAllCompanions();
    }

    #region COMPANION PROCESSES
    public IEnumerator InitNewGame() {
        curCompanionString = Accessor.UserScript.companionString;

        // An empty name means no companion; the pause, resume and end calls then skip because the
        // reference is null.
        if (curCompanionString == string.Empty) {
            _activeCompanion = null;
            _isCompanionActive = false;
        } else {
            InitializeSelectedCompanion();
            _activeCompanion.PreInitNewGame();
            // Waits one frame between PreInitNewGame and InitNewGame, then waits for the
            // companion's own coroutine to finish.
            yield return null;
            yield return StartCoroutine( _activeCompanion.InitNewGame());
        }
    }

    public void GameOver() {
        if (_activeCompanion != null) {
            _activeCompanion.GameOver();
            _activeCompanion = null;
        }
    }

    public void FinishGameScene() {
        if (_activeCompanion != null) {
            _activeCompanion.FinishGameScene();
            _activeCompanion = null;
        }
    }
    #endregion

    #region HELPER FUNCTIONS
    private void InitializeSelectedCompanion() {
        CompanionTypeEnum curCompanionType = TypeIdentifier.IdentifyCompanionType(curCompanionString);
        // First throws if no entry has the identified type, so the list needs a companion for
        // every type that can be chosen.
        _activeCompanion = companionBaseList.First(val => val.companionType == curCompanionType);
    }

    private void DeactivateAllCompanions() {
        foreach (CompanionBase companionBase in companionBaseList) {
            companionBase.gameObject.SetActive(false);
        }
    }

    public void PauseCompanion() {
        if (_activeCompanion != null) {
            _activeCompanion.PauseCompanion();
        }
    }

    public void ResumeCompanion() {
        if (_activeCompanion != null) {
            _activeCompanion.ResumeCompanion();
        }
    }
    #endregion
}
