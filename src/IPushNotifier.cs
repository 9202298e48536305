/// <summary>
/// Adds push notifications from a text and a number of seconds, and clears pushes.
/// </summary>
public interface IPushNotifier
{
	void AddPushNotify(string text, int seconds);

	void ClearPushes();
}
