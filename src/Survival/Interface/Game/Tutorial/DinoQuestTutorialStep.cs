namespace Survival.Interface.Game.Tutorial
{
	// In play order: the dino menu button (OpenDinoMenu, which the menu's handler tests as Start), the
	// Galimim card, taming it, calling it, closing the menu, the mount message, mounting, the pet message.
	// "#DinoTutorStep" + (n + 1); analytics receives 0..7.
	public enum DinoQuestTutorialStep
	{
		None = -1,
		OpenDinoMenu,
		SelectGalimim,
		TameGalimim,
		CallGalimim,
		CloseMenu,
		MountInfo,
		MountUp,
		PetInfo,
		End,
		Start = OpenDinoMenu
	}
}
