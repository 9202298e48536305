using UnityEngine;

namespace Example.Scenes
{
    /// <summary>The stand-in match round ("dummy"): Match3Dummy grants the round's rewards and goes back.</summary>
    public static class Dummy
    {
        public static void Register()
        {
            Host.Builders["dummy"] = Create;
        }

        private static void Create()
        {
            GameObject round = Build.Root("Match3Dummy");
            round.AddComponent<Match3Dummy>();
            Build.Label(round, "Title", "Match round");
            round.SetActive(true);
        }
    }
}
