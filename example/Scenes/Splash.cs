using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>The first scene: the loading bar and splash art, and the kept object of the scene manager and the save.</summary>
    public static class Splash
    {
        public static void Register()
        {
            Host.Builders["Splash"] = Create;
        }

        /// <summary>The object kept across scenes: the scene manager and the save.</summary>
        public static void Kept()
        {
            GameObject kept = Build.Root("GameSceneManager");
            kept.AddComponent<GameSceneManager>();
            kept.AddComponent<SaveManager>();
            kept.SetActive(true);
        }

        private static void Create()
        {
            Kept();
            GameObject splash = Build.Root("Splash");
            FirstScene first = splash.AddComponent<FirstScene>();
            first.SplashBack = Build.Child(splash, "SplashBack");
            first.SplashVideo = Build.Child(splash, "SplashVideo");
            first.m_loadingBar = Build.Add<Image>(splash, "LoadingBar");
            first.m_loadingBar.fillAmount = 0;
            splash.SetActive(true);
        }
    }
}
