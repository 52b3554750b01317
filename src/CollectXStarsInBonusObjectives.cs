/// <summary>
/// Only sets the category; everything else is inherited from ReachXTargetAmountObjectives.
/// </summary>
public class CollectXStarsInBonusObjectives : ReachXTargetAmountObjectives
{
    public CollectXStarsInBonusObjectives() : base()
    {
        category = ObjectiveCategoryEnum.Collect_X_Stars_InBonusStage;
    }
}
