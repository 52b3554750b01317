/// <summary>
/// Names five comparisons (greater, greater-or-equal, lower, lower-or-equal, equal), valued 0 to 4.
/// </summary>
public enum Compare{Greater, GreaterEq,Lower, LowerEq, Equals}
