/*
 * Holds the current and previous game state and the kill mode; Start sets the loading state and
 * manual kill.
 */
using UnityEngine;

public class GameStateScript : MonoBehaviour
{
    public GameStateEnum CurGameState;
    public GameStateEnum PrevGameState;

    public KillingModeEnum killMode;

    void Awake()
    {

    }

    void Start()
    {
        CurGameState = GameStateEnum.GameLoading;
        killMode = KillingModeEnum.ManualKill;
    }

    void Update()
    {

    } 
}
