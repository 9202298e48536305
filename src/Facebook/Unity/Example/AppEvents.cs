/*
 * Example menu with one button that logs an "achievement unlocked" Facebook app event that has a
 * description parameter, then writes a hint to the log view.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;

    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                // Status is set before the call, so it shows even if logging fails.
                this.Status = "Logged FB.AppEvent";
                string eventName = Facebook.Unity.AppEventName.AchievementUnlocked;
                // A null valueToSum sends the event with no numeric value.
                float? valueToSum = null;
                var parameters = new Dictionary<string, object>()
                {
                    { Facebook.Unity.AppEventParameterName.Description, "Clicked 'Log AppEvent' button" }
                };

                FB.LogAppEvent(
                    eventName,
                    valueToSum,
                    parameters);

                // The app ID is appended so the hint points at this app's analytics page.
                LogView.AddLog(
                    "You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
