/// <summary>
/// Three values numbered 0 to 2; Prefab is the default value.
/// </summary>
public enum EquipmentWeaponSlotType
{
	Prefab, Active, Material
}
