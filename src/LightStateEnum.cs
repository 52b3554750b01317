/// <summary>
/// Spaces light states 25 apart, from Dead at 0 to Lit at 100; StateDecreased (-10) and
/// StateIncreased (125) lie outside that range.
/// </summary>
public enum LightStateEnum { Dead = 0, CloseDead = 25,
                            Middle = 50, CloseLit = 75, Lit = 100, StateDecreased = -10, StateIncreased = 100+25 };
