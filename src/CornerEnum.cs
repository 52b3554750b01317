/// <summary>
/// Names the four corners plus None, which is 0 and so the default.
/// </summary>
public enum CornerEnum
{
    None,TopLeft,TopRight,BottomLeft,BottomRight
}
