/// <summary>
/// World event carrying one message string for a system notice.
/// </summary>
public class EventSystemMsg : WorldEvents
{
	public string msg;

	public EventSystemMsg(string msg)
	{
		this.msg = msg;
	}
}
