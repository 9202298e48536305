/*
 * Keeps the device awake, loads "MainScene" asynchronously while filling the loading bar, and
 * hides the splash video after 3 s. When the load is done it hides itself and starts the start
 * screen's button animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstScene : MonoBehaviour
{
    public Image m_loadingBar;
    public GameObject SplashVideo;
    public GameObject SplashBack;

    // Use this for initialization
    IEnumerator Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Survives the scene load, so this coroutine keeps running after MainScene replaces the
        // current scene.
        DontDestroyOnLoad(this);

        Invoke("HideVideo", 3);

        AsyncOperation ao = SceneManager.LoadSceneAsync("MainScene");
        // The bar shows the raw load progress in the range 0 to 1 until the operation reports
        // done.
        while (!ao.isDone || ao.progress < 1)
        {
            m_loadingBar.fillAmount = ao.progress;
            yield return null;
        }

        m_loadingBar.fillAmount = 1;
        
        // Holds the full bar briefly before handing over to the start screen.
        yield return new WaitForSeconds(0.2f);

        gameObject.SetActive(false);

        StartScreenController.instance.StartButtonsAnimation();
    }


    void HideVideo()
    {
        SplashVideo.SetActive(false);
        SplashBack.SetActive(false);
    }

}
