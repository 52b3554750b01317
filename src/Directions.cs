/// <summary>
/// Names the vertical and horizontal orientations, valued 0 and 1.
/// </summary>
public enum Directions
{Vertical,Horizontal}
