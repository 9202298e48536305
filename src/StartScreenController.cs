/*
 * Runs the main-menu start screen. On Start it deactivates itself unless GameSceneManager reports
 * the main menu; otherwise it initialises GameStatus, turns off Unity logging and starts a
 * coroutine that waits for the server and the no-connection dialogue before showing the play
 * button and token. That coroutine shows the Facebook button only when no FB_ID is stored, and
 * Start hides it once Facebook login succeeds. StartButton hands the scene load to
 * GameSceneManager. The remaining public methods edit saved lives and coins, wipe PlayerPrefs, or
 * loop a pulse animation on both buttons.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartScreenController : MonoBehaviour
{
    public string m_sceneToLoad;

    public Button fb_button;
    public HighlightAnimation m_facebookHighlight;
    
    public Button play_button;
    public HighlightAnimation m_playHighlight;
    public Text id;
    
    /// <summary>
    /// Assigned in Awake, so it points at the last instance to awaken.
    /// </summary>
    public static StartScreenController instance;

    private void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        if (!GameSceneManager.Instance.m_isMainMenu)
            gameObject.SetActive(false);

        else
        {
            StartCoroutine(WaitForConnection());
            GameStatus.Init();
            Debug.unityLogger.logEnabled = false;
            
            // Polled once per frame with no timeout; Start stays suspended until login happens.
            while (!Facebook.Unity.FB.IsLoggedIn)
                yield return null;
            fb_button.gameObject.SetActive(false);
        }
        
    }

    [ContextMenu("PlayButtonAnimation")]
    public void StartButtonsAnimation()
    {
        StartCoroutine(StartButtonsAnimationCoroutine());
    }

    IEnumerator StartButtonsAnimationCoroutine()
    {
        // Each cycle takes 5.5 s: the play button grows to 1.15 and back over 1 s, the Facebook
        // button does the same 0.5 s later, then a 5 s pause.
        while (true)
        {
            play_button.transform.DOScale(Vector3.one * 1.15f, .5f);
            play_button.transform.DOScale(Vector3.one, .5f).SetDelay(.5f);
            m_playHighlight.PlayAnimation(2);
            yield return new WaitForSeconds(.5f);
            fb_button.transform.DOScale(Vector3.one * 1.15f, .5f);
            fb_button.transform.DOScale(Vector3.one, .5f).SetDelay(.5f);
            m_facebookHighlight.PlayAnimation(2);
            yield return new WaitForSeconds(5f);
        }
    }
    
    public IEnumerator WaitForConnection()
    {
        // Both conditions must hold, checked every 0.1 s.
        while (!Game.Data.GameStatus.IsServerAvailable || !NoConnectionDialogue._done)
            yield return new WaitForSeconds(.1f);

        id.text = GameStatus.Token;
        play_button.gameObject.SetActive(true);

        if(string.IsNullOrEmpty(GameStatus.FB_ID))
            fb_button.gameObject.SetActive(true);
    }

    public void SetLives(int amount)
    {
        SaveManager.instance.SaveInt(SaveData.LivesAmount, amount);
        // Logs the value read straight from PlayerPrefs, keyed by the enum name.
        print("Lives amount" + PlayerPrefs.GetInt(SaveData.LivesAmount.ToString()));
    }
    
    public void AddCoins(int amount)
    {
        SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, amount);
        print("Coins amount" + PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString()));
    }

    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
    }

    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    public void SetLivesToZero()
    {
        // Bypasses SaveManager and writes PlayerPrefs directly under the enum name.
        PlayerPrefs.SetInt(SaveData.LivesAmount.ToString(), 0);
    }

    public void StartButton()
    {
        GameSceneManager.Instance.LoadScene(m_sceneToLoad);
        // With the flag cleared, a later Start on this controller deactivates it.
        GameSceneManager.Instance.m_isMainMenu = false;
        gameObject.SetActive(false);
    }
    
    public void Connect()
    {
        if (!Facebook.Unity.FB.IsLoggedIn)
            FacebookManager.Instance.Login();
    }
    
    private bool IsConnected()
    {
        return GameStatus.FB_ID != null;
    }
}
