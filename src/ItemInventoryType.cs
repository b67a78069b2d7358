/// <summary>
/// Five values numbered 0 to 4; All is the default value.
/// </summary>
public enum ItemInventoryType
{
	All, Weapon, Armor, Building, Other
}
