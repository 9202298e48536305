/*
 * Turns the background music off in the scene named MainScene and on in every other scene, by
 * listening for scene loads. It also ramps the volume in steps on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundMusicController : MonoBehaviour
{
    private AudioSource bg_audioSource;

    private void Awake()
    {
        bg_audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        // Matches the OnEnable subscription, so a disabled or destroyed object is not called back
        // on later scene loads.
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;                
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if(scene.name == "MainScene")
        {
            bg_audioSource.enabled = false;
        }
        else
        {
            bg_audioSource.enabled = true;
            
        }        
    }

    public void ChangeVolume(int sign)
    {
        StartCoroutine(ChangeVolumeCR(sign));
    }

    IEnumerator ChangeVolumeCR(int sign)
    {
        // Makes five changes of 0.1, each followed by a 0.2 second wait. For example, a sign of -1
        // lowers the volume by 0.5 in total.
        for (int i = 1; i <= 5; i++)
        {
            bg_audioSource.volume += sign * 0.1f;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
