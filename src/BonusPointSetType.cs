/// <summary>
/// Lists three bonus point set types, PlayerSuccess at 0 being the default.
/// </summary>
public enum  BonusPointSetType {PlayerSuccess,TimeDecrease,ActiveTimeDecrease}
