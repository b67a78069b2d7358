/// <summary>
/// A single-member enum: constant is its only value and its default.
/// </summary>
public enum SkipSwitch
{
	constant
}
