/*
 * GameEvent carrying a list of unique objects of one UniqueObjectType for a world cell, plus an
 * isLoad flag.
 */
using System.Collections.Generic;

public class EventUpdateWorldCell : GameEvent
{
	public List<UniqueObject> listObj;

	public UniqueObjectType type;

	public bool isLoad;

	public EventUpdateWorldCell(List<UniqueObject> listObj, UniqueObjectType type, bool isLoad)
	{
		this.listObj = listObj;
		this.type = type;
		this.isLoad = isLoad;
	}
}
