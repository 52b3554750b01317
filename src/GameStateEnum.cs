/// <summary>
/// Puts None at 0 so an unset game state reads as None; Pause is 6.
/// </summary>
public enum GameStateEnum{None,Tutorial,GameOver,GameBegin,GameDuring,GameLoading,Pause}
