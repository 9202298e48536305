/*
 * Notification handler taking an event name, a Unity Object target and any number of extra data
 * values.
 */
using UnityEngine;

namespace thelab.mvc
{
	public delegate void NotificationCallback(string p_event, Object p_target, params object[] p_data);
}
