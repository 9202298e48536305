using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scenes with the save on the same object. Loads scenes in the background and tells
/// whether a load is running and whether the start menu is still up.
/// </summary>
public class GameSceneManager : MonoBehaviour
{
    public static GameSceneManager Instance;

    /// <summary>
    /// True until the start button enters the game.
    /// </summary>
    public bool m_isMainMenu = true;
    public Transform Loader;

    public bool Loading { get; private set; }

    void Awake()
    {
        // A second kept object, from a scene loaded again, gives way to the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(LoadSceneCoroutine(sceneName));
    }

    IEnumerator LoadSceneCoroutine(string sceneName)
    {
        Loading = true;
        yield return SceneManager.LoadSceneAsync(sceneName);
        Loading = false;
    }
}
