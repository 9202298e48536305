/// <summary>
/// Internal enum naming custom events such as open counts, level time and making a boost.
/// </summary>
internal enum CustomEvents
{
	AppOpensCount,
	ShopOpensCount,
	LevelOpenCount,
	LevelTime,
	MakeBoost
}
