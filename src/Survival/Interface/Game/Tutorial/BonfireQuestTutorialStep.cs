namespace Survival.Interface.Game.Tutorial
{
	// In play order: crafting the firecamp (Progress; the craft panels test the same step as
	// CraftInventory and OpenCraftMenu), closing the inventory, the message, build mode, the building
	// category, the firecamp slot, placing it, leaving build mode, the last message.
	// "#BonfireTutorStep" + (n + 1); analytics receives 0..8.
	public enum BonfireQuestTutorialStep
	{
		None = -1,
		Progress,
		CloseInventory,
		LetsMakeFire,
		BuildMode,
		BonfireMenu,
		SelectBonfire,
		FindPlace,
		CloseBuildingMode,
		Final,
		End,
		CraftInventory = Progress,
		OpenCraftMenu = Progress
	}
}
