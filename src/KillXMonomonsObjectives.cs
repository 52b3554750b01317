public class KillXMonomonsObjectives : ReachXTargetAmountObjectives
{
    public KillXMonomonsObjectives() : base()
    {
        category = ObjectiveCategoryEnum.Kill_X_Monomons;
    }
}
