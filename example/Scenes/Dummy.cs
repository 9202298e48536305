namespace Example.Scenes
{
    /// <summary>The stand-in match round ("dummy"): Match3Dummy grants the round's rewards and goes back.</summary>
    public static class Dummy
    {
        public static void Register()
        {
            Host.Builders["dummy"] = () => Build.Scene<Match3Dummy>("Match3Dummy", d => Build.Label(d.gameObject, "Title", "Match round"));
        }
    }
}
