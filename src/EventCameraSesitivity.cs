/// <summary>
/// World event carrying an integer camera sensitivity value.
/// </summary>
public class EventCameraSesitivity : WorldEvents
{
	public int sesitivity;

	public EventCameraSesitivity(int sesitivity)
	{
		this.sesitivity = sesitivity;
	}
}
