/// <summary>
/// Payload-free; GFEvents subscribers do not receive it, dispatch is exact-type.
/// </summary>
public class EventsBannerError : GFEvents
{
	public EventsBannerError()
	{
	}
}
