/*
 * Runs the settings panel. Start binds close, restore purchases, the sound and music toggles, and
 * the Facebook connect and disconnect buttons, loading toggle states from GameStatus. Refresh
 * shows exactly one of connect or disconnect, depending on whether a Facebook ID is stored. It
 * reruns on FB_ID_CHANGED until OnDestroy removes the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Server.Auth.Controllers;
using Facebook.Unity;
using Alvevo.Purchasing;
using Bank;

public class SettingsDialogue : MonoBehaviour
{
    public Button CloseButton;
    public Button FacebookButton;
    public Text IdText;

    public Toggle SoundCheckbox;
    public Toggle MusicCheckbox;

    public Button RestorePurchaseButton;

    public Button ConnectFacebookButton;
    public Button DisconnectButton;
    /// <summary>
    /// Connection here means a non-null stored ID, regardless of the SDK's login state.
    /// </summary>
    bool IsConnected()
    {
            return GameStatus.FB_ID != null;
    }
    /// <summary>
    /// Clears the stored ID before logging out of the SDK.
    /// </summary>
    void Disconnect()
    {
            GameStatus.FB_ID = null;
            FB.LogOut();
    }

    /// <summary>
    /// When already logged in, the ID comes from the current access token; otherwise it is set only
    /// if authentication leaves a non-null user ID.
    /// </summary>
    void Connect()
    {
        if (!FB.IsLoggedIn)
        {
                        FacebookController.Authenticate(() => 
                        {
                                if(FacebookController.USER_ID != null)
                                {
                    GameStatus.FB_ID = FacebookController.USER_ID;
                                }
                        });
        }
        else
        {
            GameStatus.FB_ID = AccessToken.CurrentAccessToken.UserId;
        }
    }

    public void ShowDialogue()
    {
        gameObject.SetActive(true);
    }

    void Start ()
    {
        // The disconnect button starts hidden; Refresh shows it once connected.
        DisconnectButton.gameObject.SetActive(false);

    //********[ LITTLE BACKBUTTON FUNC ]******
		CloseButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });

    //********[ RESTOREPURCHASE ]**********
        RestorePurchaseButton.onClick.AddListener(() =>
        {
            BankManager.Instance.Store.RestorePurchases();
        });

        // The state is set before the listener is added, so loading the saved value doesn't call
        // SetSoundEnabled back; the music toggle below follows the same order.
        SoundCheckbox.isOn = GameStatus.IsSoundEnabled();
        SoundCheckbox.onValueChanged.AddListener((bool value) => {
            Debug.Log(value);
            GameStatus.SetSoundEnabled(value);
        });

        MusicCheckbox.isOn = GameStatus.IsMusicEnabled();
        MusicCheckbox.onValueChanged.AddListener((bool value) => {
            Debug.Log(value);
            GameStatus.SetMusicEnabled(value);
        });

        ConnectFacebookButton.onClick.AddListener(Connect);
        DisconnectButton.onClick.AddListener(Disconnect);

        // Refresh runs once for the current state, then again on each ID change.
        Refresh();
        GameStatus.FB_ID_CHANGED.AddListener(Refresh);
	}

    void Refresh()
    {
        if (IsConnected())
        {
            ConnectFacebookButton.gameObject.SetActive(false);
            DisconnectButton.gameObject.SetActive(true);
        }
        else
        {
            ConnectFacebookButton.gameObject.SetActive(true);
            DisconnectButton.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        GameStatus.FB_ID_CHANGED.RemoveListener(Refresh);
    }

    void Update ()
    {
			
	}
}
