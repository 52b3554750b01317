/// <summary>
/// Only sets the category; everything else is inherited from ReachXTargetAmountObjectives.
/// </summary>
public class CollectXStarsObjectives: ReachXTargetAmountObjectives
{
    public CollectXStarsObjectives() : base()
    {
		category = ObjectiveCategoryEnum.Collect_X_Stars;
    }
}
