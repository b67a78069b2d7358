/// <summary>
/// A single-member resource type; hp is its only value.
/// </summary>
public enum ResourcesTypeHP
{
	hp
}
