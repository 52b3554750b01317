/// <summary>
/// Lists boss stage phases in order: PrePhase at 0, then two phases each for Crawler, Masked and
/// Winged, ending at 6.
/// </summary>
public enum BossStagePhaseEnum
{
    PrePhase,
    CrawlerPhase1,
    CrawlerPhase2,
    MaskedPhase1,
    MaskedPhase2,
    WingedPhase1,
    WingedPhase2
}
