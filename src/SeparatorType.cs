/// <summary>
/// Names two separator types, Price at 0 and Social at 1.
/// </summary>
public enum SeparatorType
{
    Price,Social
}
