/*
 * Orders ReachXTargetAmountObjective entries by ascending TargetAmount for
 * GetObjectiveWithLowestTargetAmount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ReachXTargetAmountComparer : IComparer<ReachXTargetAmountObjective>
{
	public ReachXTargetAmountComparer() {}

	public int Compare(ReachXTargetAmountObjective x, ReachXTargetAmountObjective y)
	{
		return x.TargetAmount.CompareTo(y.TargetAmount);
	}
}
