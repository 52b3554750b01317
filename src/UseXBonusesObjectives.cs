/*
 * Objective that sets its category to Use_X_Bonuses; all other behavior is inherited.
 */
using UnityEngine;

public class UseXBonusesObjectives : ReachXTargetAmountObjectives
{
	public UseXBonusesObjectives()
	{
		category =  ObjectiveCategoryEnum.Use_X_Bonuses;
	}
}
