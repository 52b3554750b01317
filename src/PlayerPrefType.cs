/// <summary>
/// Names four player preference kinds, from Experience at 0 to Bonus at 3.
/// </summary>
public enum PlayerPrefType {Experience,HighScore, Spark, Bonus };
