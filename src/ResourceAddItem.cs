/// <summary>
/// Pairs an item name with a count.
/// </summary>
public class ResourceAddItem
{
	public string name;
	public int count;

	public ResourceAddItem(string name, int count)
	{
		this.name = name;
		this.count = count;
	}
}
