/*
 * Runs the bonus stage. Starting it unloads the boss stage UI, plays the bonus theme, points the
 * camera follow at the character and starts the bonus wave. Finishing it closes the wave and the
 * layers. The three update methods do nothing on their own; an outside caller must invoke them
 * each frame, each physics step and each late frame.
 */
using UnityEngine;

public class BonusStageManager : MonoBehaviour {
    public BonusStageManager() { }

    #region INIT
    // Use this for initialization
    void Start() {
    }
    #endregion

    #region BONUS STAGE PROGRESS
    public void StartBonusStage() {
        // The UI unload runs as a coroutine on this object, so it keeps going across frames after
        // this method returns.
        StartCoroutine(Accessor.UIManagerScript.gameUIScript.UnloadBossStageUI());
        Accessor.SoundManagerScript.Play_Theme(Accessor.SoundManagerScript.mm_bonustheme, true);
        Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.Character.transform);
        Accessor.BonusWaveScript.StartBonusWave();
    }

    public void FinishBonusStage() {
        Accessor.BonusWaveScript.FinishGameScene();
        Accessor.LayerManagerScript.FinishGameScene();
    }
    #endregion

    #region UPDATE
    public void UpdateStage() {
        Accessor.PlayerScript.UpdateFrame();
        Accessor.CharacterScript.UpdateFrame();
        Accessor.DrawGestureScript.UpdateFrame();
    }

    public void FixedUpdateStage() {
        Accessor.EnemyCollector.UpdateFrame();
        Accessor.CharacterGenericScript.FixedUpdateFrame();
    }

    public void LateUpdateStage() {
        Accessor.CharacterScript.LateUpdateFrame();
    }
    #endregion
}
