public class HitXStarsOnTheGroundObjectives : ReachXTargetAmountObjectives
{
    public HitXStarsOnTheGroundObjectives() : base()
    {
		category = ObjectiveCategoryEnum.Hit_X_Stars_On_The_Ground;
    }
}
