public enum EquipedSlot
{
	Head, Head2, Body, LeftArm, RightArm, BothArm, HightLeg, BottomLeg, Quiver
}
