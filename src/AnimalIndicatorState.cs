/// <summary>
/// Five values numbered 0 to 4; an unset field reads Default.
/// </summary>
public enum AnimalIndicatorState
{
	Default, None, Hp, Mode, State
}
