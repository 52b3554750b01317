/// <summary>
/// IsPerfect is the only member, at 0, so every default value names it.
/// </summary>
public enum ParameterTypeEnum
{
	IsPerfect
}
