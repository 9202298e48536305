/*
 * Runs the friends panel. Start binds the close and invite buttons and requests the friends list
 * when a Facebook ID is stored. It also shows the player's move total. FB_ID_CHANGED reruns the
 * refresh and ChangeFriendsCount rewrites the total; OnDestroy removes both listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Server;
using Server.Auth.Controllers;

public class FriendsDialogue : MonoBehaviour
{
    public Button CloseButton;
    public Button InviteFacebookButton;
    public Text TotalMoves;

    int _fb_friends_count;

    /// <summary>
    /// Stores the Facebook user ID in GameStatus: from the current access token when already logged
    /// in, or after authentication only when it yields a non-null user ID.
    /// </summary>
    void Connect()
    {
        if (!Facebook.Unity.FB.IsLoggedIn)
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
            GameStatus.FB_ID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        }
    }

    public void RefreshAction()
    {
        Debug.Log("REFRESH ACTION");
        Debug.Log(GameStatus.FB_ID);

        // With no stored ID, the invite button keeps its current state and no friends request is
        // made. When logged out, it first logs in asking for user_friends, then fetches.
        if (!string.IsNullOrEmpty(GameStatus.FB_ID))
        {
            InviteFacebookButton.gameObject.SetActive(true);
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                FacebookController.Instance.Login("user_friends", result => FacebookController.GetFriends());
            }
            else
            {
                FacebookController.GetFriends();
            }
        }
    }

	void Start ()
    {
        Debug.Log("!!!!!!!!!!!!!!! BIND CLOSE");
        CloseButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
        
        RefreshAction();

        GameStatus.FB_ID_CHANGED.AddListener(RefreshAction);
        InviteFacebookButton.onClick.AddListener(FacebookController.InviteFriends);
        GameStatus.ChangeFriendsCount.AddListener(RecalculateFriends);

        TotalMoves.text = GameStatus.Moves.ToString();
	}

    void RecalculateFriends()
    {
        // Rewrites the total from the same GameStatus.Moves value that Start uses.
        TotalMoves.text = GameStatus.Moves.ToString();
    }

    void OnDestroy()
    {
        GameStatus.FB_ID_CHANGED.RemoveListener(RefreshAction);
        GameStatus.ChangeFriendsCount.RemoveListener(RecalculateFriends);
    }

    void Update ()
    {
	}
}
