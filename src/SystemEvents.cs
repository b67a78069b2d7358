/// <summary>
/// Raises an EventGPGSLogin carrying the authenticated flag through the shared Events hub.
/// </summary>
public class SystemEvents : GameEvent
{
    public static void GPGSLogin(bool authenticated)
    {
        Events.instance.Raise(new EventGPGSLogin(authenticated));
    }
}
