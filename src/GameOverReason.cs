/// <summary>
/// Names four game over causes, from Enemy at 0 to Boss at 3.
/// </summary>
public enum GameOverReason {Enemy,Time,EggExplosion,Boss}
