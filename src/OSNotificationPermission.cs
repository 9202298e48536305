/// <summary>
/// Notification permission states: not yet determined, authorized or denied.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined,
	Authorized,
	Denied
}
