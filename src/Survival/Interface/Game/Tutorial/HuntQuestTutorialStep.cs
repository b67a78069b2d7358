namespace Survival.Interface.Game.Tutorial
{
	// Hunting (Progress), then the inventory with the new resources and eggs, then closing it.
	// "#HuntTutorStep" + (n + 1); analytics receives 0..4.
	public enum HuntQuestTutorialStep
	{
		None = -1,
		Progress,
		OpenInventory,
		ResourcesInfo,
		EggsInfo,
		CloseMenu,
		End
	}
}
