/// <summary>
/// Actions a dialogue can trigger, with None as the no-action choice.
/// </summary>
public enum DialogueAction
{
	None,
	OpenLevel,
	EnterName,
	Tutorial,
	OpenTaskManager,
	Congratulations
}
