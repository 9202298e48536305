public enum ButtonSelectedVariant
{
	Todo,
	Newsfeed,
	Feed,
	Photos,
	Friends
}
