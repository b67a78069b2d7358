/// <summary>
/// System event carrying whether the GPGS login was authenticated.
/// </summary>
public class EventGPGSLogin : SystemEvents
{
	public bool authenticated;

	public EventGPGSLogin(bool authenticated)
	{
		this.authenticated = authenticated;
	}
}
