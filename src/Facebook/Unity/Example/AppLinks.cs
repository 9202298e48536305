/*
 * Example menu that requests the app link and, on mobile, the deferred app link, and sends each
 * result to HandleResult.
 */
namespace Facebook.Unity.Example
{
    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(
                    (IAppLinkResult result) =>
                    {
                        this.HandleResult(result);
                    });
            }

            // The && short-circuits, so the button is not even drawn unless the platform is
            // mobile.
            if (Constants.IsMobile && this.Button("Fetch Deferred App Link"))
            {
                FB.Mobile.FetchDeferredAppLinkData(
                    (IAppLinkResult result) =>
                    {
                        this.HandleResult(result);
                    });
            }
        }
    }
}
