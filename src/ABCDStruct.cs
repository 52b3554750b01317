/// <summary>
/// Holds four unsigned 32-bit words as mutable public fields in a value type, so assignment copies
/// all four.
/// </summary>
struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
