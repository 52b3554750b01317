/// <summary>
/// The kind of stage a run is in. SurvivalStage is zero, as DrawGesture's (int) test expects; the
/// other names the scripts use for the survival (normal) stage are aliases of it.
/// </summary>
public enum StageTypeEnum
{
	SurvivalStage = 0,
	BossStage = 1,
	BonusStage = 2,
	NORMAL = SurvivalStage,
	Survival = SurvivalStage,
	stage = SurvivalStage,
	StagesToBossStage = SurvivalStage
}
