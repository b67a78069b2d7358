/// <summary>
/// Three values numbered 0 to 2; an unset field reads None.
/// </summary>
public enum CheckConditionVisualState
{
	None, Check, Cost
}
