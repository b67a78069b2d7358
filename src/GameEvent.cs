/// <summary>
/// Root of every event; Raise matches exact types, never this base.
/// </summary>
public class GameEvent
{
	public GameEvent()
	{
	}
}
