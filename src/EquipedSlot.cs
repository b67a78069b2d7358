// Slot 0 means the item is not equipped anywhere (ItemTemplate.is_for_equip).
public enum EquipedSlot
{
	None, Head, Head2, Body, LeftArm, RightArm, BothArm, HightLeg, BottomLeg, Quiver
}
