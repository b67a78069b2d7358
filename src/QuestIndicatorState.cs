/// <summary>
/// Six quest indicator states; None is first, so it is the default.
/// </summary>
public enum QuestIndicatorState
{
	None, Time, Alert, Question, Complete, Repeat
}
