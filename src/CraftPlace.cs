using UnityEngine;

// A building the player crafts at (e.g. the firecamp): Open shows the craft panel with this
// place's recipes. The place is `type`, or the building's name when no type is set.
public class CraftPlace : MonoBehaviour
{
	public string type;

	public void Open()
	{
		Events.instance.Raise(new EventOpenCraftPlace(string.IsNullOrEmpty(type) ? name : type));
	}
}
