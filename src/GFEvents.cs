/// <summary>
/// Intermediate base; its subscribers miss subclasses because dispatch is exact-type.
/// </summary>
public class GFEvents : GameEvent
{
	public GFEvents()
	{
	}
}
