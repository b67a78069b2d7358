/// <summary>
/// System event with no data, signalling a language change.
/// </summary>
public class EventSetLang : SystemEvents
{
	public EventSetLang()
	{
	}
}
