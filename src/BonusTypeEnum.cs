/// <summary>
/// Lists bonus kinds with None at 0, so a default-initialized field reads as None.
/// </summary>
public enum BonusTypeEnum
{
    None, frost, energize, blast,shield,magnet,Doubler,Timewarp
}
