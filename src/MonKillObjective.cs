/*
 * Holds one kill objective: enemy type, slot index, a count starting at zero, and target count.
 */
using System;

public class MonKillObjective
{
    public string id;
    public int curObjectiveIndex;
    public EnemyNameEnum enemyName;
    public int count;
    public int objectiveTargetCount;

    public MonKillObjective(string id, int curObjectiveIndex, EnemyNameEnum enemyName, int objectiveTargetCount)
    {
        this.id = id;
        this.curObjectiveIndex = curObjectiveIndex;
        this.enemyName = enemyName;
        count = 0;
        this.objectiveTargetCount = objectiveTargetCount;
    }

    /// <summary>
    /// Compares by target count only, e.g. 5 against 10 gives a negative result.
    /// </summary>
    public int CompareTo(MonKillObjective other)
    {
        return objectiveTargetCount.CompareTo(other.objectiveTargetCount);
    }
}
