/// <summary>
/// None is -1 and Forest, Cave and Mountain are 1 to 3, so 0 has no name.
/// </summary>
public enum MapEnum
{
    None = -1,
    Forest = 1,
    Cave = 2,
    Mountain = 3
}
