/// <summary>
/// World event carrying the UniqueObject involved when a pet is attacked.
/// </summary>
public class EventPetAttacked : WorldEvents
{
	public UniqueObject u_obj;

	public EventPetAttacked(UniqueObject u_obj)
	{
		this.u_obj = u_obj;
	}
}
