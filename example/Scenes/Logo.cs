using UnityEngine;

namespace Example.Scenes
{
    /// <summary>
    /// The logo scene (LogoFader) and the menu scene (GaltatiaMenu): both open the match level "mvc".
    /// </summary>
    public static class Logo
    {
        public static void Register()
        {
            Host.Builders["Logo"] = () => Create<LogoFader>("Logo").LogoList = new[] { Build.Sprite("Logo") };
            Host.Builders["Menu"] = () => Create<GaltatiaMenu>("Menu");
        }

        private static T Create<T>(string name) where T : MonoBehaviour
        {
            GameObject root = Build.Root(name);
            T behaviour = root.AddComponent<T>();
            root.SetActive(true);
            return behaviour;
        }
    }
}
