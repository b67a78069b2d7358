namespace Survival.Interface.Game.Tutorial
{
	// The main tutorial. Steps only move forward (NextStep adds one; CutTree steps back to FindTree),
	// so they are listed in the order they are played. The value n shows the text "#TutorStep" + (n + 1)
	// and analytics receives 0..18, one per step from CameraMovement to GoodLuck.
	// Move and Sew bound TutorialManager.isEnable: the whole main tutorial, from its first step to its last.
	public enum TutorialSteps
	{
		None = -1,
		CameraMovement,
		PlayerMovement,
		OpenInventory1,
		OpenCraft,
		SwitchToWeaponCategiry,
		ResourcesForAxe,
		CraftAxe,
		CraftInfo,
		GoToInventory,
		AxeToFastSlot,
		CloseInventory1,
		UseAxeFromFastSlot,
		FindTree,
		CutTree,
		ResourcesInfo,
		BuilderMode,
		HouseFilter,
		ExitBuilderMode,
		GoodLuck,
		End,
		Move = CameraMovement,
		Sew = GoodLuck
	}
}
