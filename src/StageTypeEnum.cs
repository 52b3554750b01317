/// <summary>
/// The kind of stage a run is in. The other names the scripts use for the survival (normal) stage
/// are aliases of SurvivalStage.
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
