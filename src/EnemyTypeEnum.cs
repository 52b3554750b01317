/// <summary>
/// None is -1 and WalkingEnemy is 1, so Obstacle is 2, Boss is 3, and 0 has no name.
/// </summary>
public enum EnemyTypeEnum
{None=-1,WalkingEnemy=1,Obstacle,Boss}
