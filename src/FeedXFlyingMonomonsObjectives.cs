/// <summary>
/// Only sets the category; everything else is inherited from ReachXTargetAmountObjectives.
/// </summary>
public class FeedXFlyingMonomonsObjectives : ReachXTargetAmountObjectives
{
    public FeedXFlyingMonomonsObjectives() : base()
    {
        category = ObjectiveCategoryEnum.Feed_X_Flying_Monomons;
    }
}
