/// <summary>
/// Names four casing modes: upper, lower, first letter upper, and every first letter upper.
/// </summary>
public enum CharType{Upper,Lower,FirstLetterUpper,AllFirstLettersToUpper}
