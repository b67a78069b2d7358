namespace Survival.Interface.Game.Tutorial
{
	// The first quest tutorial, in play order: the quest menu button (PressQuestMenu, which its handler
	// tests as PressQuestButton) opens the quest list, a quest is selected, its conditions and rewards
	// are shown, the info is closed, apples are found (Progress), the quest strip arrow is opened, the
	// quest icon pressed, the reward claimed. The value n shows "#AppleTutorStep" + (n + 1); analytics
	// receives 0..9.
	public enum AppleQuestTutorialStep
	{
		None = -1,
		PressQuestMenu,
		SelectQuestInfo,
		QuestConditionInfo,
		QuestRewardInfo,
		CloseQuest,
		Progress,
		PressArrow,
		PressQuestIcon,
		ClaimReward,
		FinalStep,
		End,
		PressQuestButton = PressQuestMenu
	}
}
