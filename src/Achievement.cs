/// <summary>
/// One kind of achievement, checked by AchievementsManager against the events of its category.
/// InitAchievement loads its saved progress with its target; CheckIfAchievementUnlockedAlready
/// tells whether an event can be skipped, and must be asked before CheckAchievement, which gives
/// the id or name of what the event unlocks, or null. SavePlayerPrefs writes the progress not
/// saved yet.
/// </summary>
public abstract class Achievement
{
	/// <summary>
	/// Set once any target of this achievement has been reached.
	/// </summary>
	public bool IsCompleted { get; set; }

	public abstract void InitAchievement(int target);

	public abstract string CheckAchievement(object input);

	public abstract bool CheckIfAchievementUnlockedAlready(object input);

	public abstract void SavePlayerPrefs();
}
