/// <summary>
/// Four values numbered 0 to 3; an unset field reads Buy.
/// </summary>
public enum ClaimButtonState
{
	Buy, Claim, Locked, Disabled
}
