/*
 * Offers static Show and Hide calls that toggle one loading overlay through the most recently
 * awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// Awake must run before Show or Hide is called.
    /// </summary>
    public static LoadingScreen _instance;

    [SerializeField]
    private GameObject _screen;

    private void Awake()
    {
        _instance = this;
    }

    public static void Show()
    {
        _instance._screen.SetActive(true);
    }

    public static void Hide()
    {
        _instance._screen.SetActive(false);
    }
}
