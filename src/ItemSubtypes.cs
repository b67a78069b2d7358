// The quest data compares an item's WeaponType subtype with ItemSubtypes.None ("no subtype").
public static class ItemSubtypes
{
	public const WeaponType None = WeaponType.None;
}
