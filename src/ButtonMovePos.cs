/// <summary>
/// Names a button's original position and two destination positions, valued 0 to 2.
/// </summary>
public enum ButtonMovePos{OriginalPos,DestionationPos,Destination2Pos}
