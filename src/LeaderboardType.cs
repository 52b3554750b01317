/// <summary>
/// Puts None last at 3, so a default value of 0 reads as GCWorld.
/// </summary>
public enum LeaderboardType
{
	GCWorld,GCFriends,FBFriends,None
}
