/// <summary>
/// Pairs a parameter type with a flag; a default instance holds IsPerfect and false.
/// </summary>
public struct Parameter
{
	public ParameterTypeEnum parameterType;
	public bool value;
}
