/// <summary>
/// Names three companion kinds, valued 0 to 2, with reaper as the default.
/// </summary>
public enum CompanionTypeEnum{reaper,starhunter,faerie}
