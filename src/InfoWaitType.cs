/// <summary>
/// Names three info wait types: Combo, SpecieUnlock and InfoText, valued 0 to 2.
/// </summary>
public enum InfoWaitType { Combo, SpecieUnlock,InfoText};
