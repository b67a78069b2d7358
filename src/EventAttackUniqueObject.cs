/// <summary>
/// World event carrying a single UniqueObject reference for an attack.
/// </summary>
public class EventAttackUniqueObject : WorldEvents
{
	public UniqueObject u_obj;

	public EventAttackUniqueObject(UniqueObject u_obj)
	{
		this.u_obj = u_obj;
	}
}
