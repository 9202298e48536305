/*
 * Example menu with one button that asks the Facebook SDK to refresh the current access token and
 * passes the result to HandleResult.
 */
namespace Facebook.Unity.Example
{
    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(
                    delegate(IAccessTokenRefreshResult result)
                    {
                        this.HandleResult(result);
                    }
                );
            }
        }
    }
}
