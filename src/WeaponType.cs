// Сlub starts with a Cyrillic С (U+0421) and Lancе ends with a Cyrillic е (U+0435), as every
// user of these two members and the item data write them.
public enum WeaponType
{
	None, Hand, Sword, Axe, Pick, Bow, Lancе, Сlub, Ammunition, Armor, Helmet, Pants, Boots, Food, Resource, Egg, Special, Decor,
	BuildingsWood, BuildingsStone, BuildingsInterior, BuildingsOther
}
