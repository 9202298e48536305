namespace Example.Scenes
{
    /// <summary>
    /// The logo scene (LogoFader) and the menu scene (GaltatiaMenu): both open the match level "mvc".
    /// </summary>
    public static class Logo
    {
        public static void Register()
        {
            Host.Builders["Logo"] = () => Build.Scene<LogoFader>("Logo", l => l.LogoList = new[] { Build.Sprite("Logo") });
            Host.Builders["Menu"] = () => Build.Scene<GaltatiaMenu>("Menu");
        }
    }
}
