/// <summary>
/// World event carrying whether the player is currently rotating.
/// </summary>
public class EventPlayerRotate : WorldEvents
{
	public bool isRotating;

	public EventPlayerRotate(bool isRotating)
	{
		this.isRotating = isRotating;
	}
}
