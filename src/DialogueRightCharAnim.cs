/// <summary>
/// Choices for the right-hand dialogue character: no animation, show or hide.
/// </summary>
public enum DialogueRightCharAnim
{
	None,
	Show,
	Hide
}
