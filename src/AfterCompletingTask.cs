/// <summary>
/// Lists the follow-up actions that can be chosen once a task is completed.
/// </summary>
public enum AfterCompletingTask
{
	Default,
	PlaceDecoration,
	PlayAnimation,
	OpenNewArea,
	PlayDialogue
}
