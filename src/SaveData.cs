/// <summary>
/// Keys for saved game values such as progress, currencies, lives, unlocks and boost counts; values
/// are implicit and start at 0, so inserting a member in the middle shifts every later value.
/// </summary>
public enum SaveData
{
	FirstGame,
	NextDialogue,
	AvailableTasks,
	ConesAmount,
	TaskCompleted,
	NextLevel,
	PlayedMatchGame,
	ChosenItemVariant,
	UnlockedItemVariant,
	CoinsAmount,
	NextPresent,
	AmountCompletedTasks,
	PresentBarAmount,
	PlayerName,
	LivesAmount,
	NextLifeTime,
	ScoopCount,
	OpenLivesWindow,
	FeedUnlocked,
	PhotosUnlocked,
	FriendsUnlocked,
	FriendsArrowTutorial,
	LetterOpened,
	CurrLetter,
	ScoopCountBoost,
	SwirlAndShebertCount,
	RocketCount,
	RainbowCounts,
	ChillOutCount,
	AddMovesCount
}
