/// <summary>
/// Animation choices for a dialogue: none or a light bulb.
/// </summary>
public enum DialogueAnim
{
	None,
	LightBulb
}
