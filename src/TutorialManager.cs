/*
 * Holds tutorial progress as plain public fields, with each quest tracked by its own step enum.
 */
using Survival.Interface.Game.Tutorial;

public class TutorialManager
{
    /// <summary>
    /// True only outside a tutorial quest and while the main step lies between Move and Sew
    /// inclusive, which relies on the enum's declared order.
    /// </summary>
    public bool isEnable => !tutorialQuest && TutorialStep >= TutorialSteps.Move && TutorialStep <= TutorialSteps.Sew;
    public bool tutorialQuest = false;
    public int tutorialStep = -1;
    public ResourceAddItem neadItem;
    public TutorialSteps TutorialStep = TutorialSteps.None;
    public AppleQuestTutorialStep AppleQuestTutorialStep = AppleQuestTutorialStep.End;
    public EnergyQuestTutorialStep EnergyQuestTutorialStep = EnergyQuestTutorialStep.None;
    public RopeQuestTutorialStep RopeQuestTutorialStep = RopeQuestTutorialStep.None;
    public BonfireQuestTutorialStep BonfireQuestTutorialStep = BonfireQuestTutorialStep.None;
    public HuntQuestTutorialStep HuntQuestTutorialStep = HuntQuestTutorialStep.None;
    /// <summary>
    /// The Apple and Dino quests start at End, the others at None.
    /// </summary>
    public DinoQuestTutorialStep DinoQuestTutorialStep = DinoQuestTutorialStep.End;
    public int SelectItemId;
    public bool CanSkip, CanBreakStep, CloseInventory, OpenInventory, QuestFirstLook;
}
