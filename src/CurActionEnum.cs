/// <summary>
/// Idle is set to 1, so the start, continue and finish steps run 2 to 10 and a default of 0 matches
/// no member.
/// </summary>
public enum CurActionEnum {Idle=1,StartGestureDrawing,ContinueGestureDrawing,FinishGestureDrawing,StartMoveCamera,ContinueMoveCamera,FinishMoveCamera,StartScrolling,ContinueScrolling,FinishScrolling}
