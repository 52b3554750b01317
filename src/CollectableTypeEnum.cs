/// <summary>
/// Names the four kinds that ICollectable.GetCollectableType returns, valued 0 to 3.
/// </summary>
public enum CollectableTypeEnum{LightBug,Bonus,Spark,LifeSpark}
