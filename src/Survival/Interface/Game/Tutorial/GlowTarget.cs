/*
 * Seven tutorial glow targets, from the option tab slot to the rope.
 */
namespace Survival.Interface.Game.Tutorial
{
	public enum GlowTarget
	{
		TabOptionSlot,
		InventoryButton,
		InventoryMenu,
		InventorySlot,
		AxeSlot,
		Apple,
		Rope
	}
}
