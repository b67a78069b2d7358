/// <summary>
/// World event carrying one message string for a large system notice.
/// </summary>
public class EventBigSystemMsg : WorldEvents
{
	public string msg;

	public EventBigSystemMsg(string msg)
	{
		this.msg = msg;
	}
}
