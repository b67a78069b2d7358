namespace Survival.Interface.Game.Tutorial
{
	// Prepare waits for 5 leaves, Progress for the crafted rope. "#RopeTutorStep" + (n + 1).
	public enum RopeQuestTutorialStep
	{
		None = -1,
		Prepare,
		Progress,
		End
	}
}
