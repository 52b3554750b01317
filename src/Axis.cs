/// <summary>
/// Names the X and Y axes, their negative directions and None, valued 0 to 4.
/// </summary>
public enum Axis { X,Y,NegX,NegY,None}
