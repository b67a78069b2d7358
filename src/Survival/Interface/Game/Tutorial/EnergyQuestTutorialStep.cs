namespace Survival.Interface.Game.Tutorial
{
	// In play order: the low energy warning, the quest menu, the quest card, accepting quest_002,
	// eating (Progress until quest_002 completes), the reward. "#EnergyTutorStep" + (n + 1).
	public enum EnergyQuestTutorialStep
	{
		None = -1,
		LowEnergy,
		OpenQuest,
		SelectQuestInfo,
		AcceptQuest,
		Progress,
		ClaimReward,
		End
	}
}
