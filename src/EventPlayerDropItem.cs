/*
 * World event carrying the list of saved items the player drops.
 */
using System.Collections.Generic;

public class EventPlayerDropItem : WorldEvents
{
	public List<SavePlayerItems> items;

	public EventPlayerDropItem(List<SavePlayerItems> items)
	{
		this.items = items;
	}
}
