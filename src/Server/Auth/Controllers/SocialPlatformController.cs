namespace Server.Auth.Controllers
{
    /// <summary>
    /// A social platform the game signs in with.
    /// </summary>
    public interface SocialPlatformController
    {
    }
}
