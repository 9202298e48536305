/// <summary>
/// Kinds of scripted orders; explicit numbers keep each member's integer value stable if members
/// are reordered.
/// </summary>
public enum OrderType
{
	MoveToPosition = 0,
	Wait = 1,
	PlayAnimation = 2,
	Turn = 3,
	MoveDistance = 4,
	ShowTalkBubble = 5,
	HideTalkBubble = 6,
	NextSequence = 7,
	PlayDialog = 8,
	PlaySomeTimeLater = 9,
	NewDay = 10,
	UpdateGame = 11,
	CameraMovement = 12,
	InstantPosition = 13,
	Save = 14
}
