/// <summary>
/// A single value, Standart, which is also the enum's default.
/// </summary>
public enum IncindentAfterMathUI
{
	Standart
}
