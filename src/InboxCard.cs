/*
 * Shows one Firebase message in the inbox, either a request for a life or a notice that a life was
 * sent. SetCard fills in the title and text, asks for the sender's picture asynchronously, and
 * shows exactly one of the accept and send buttons. ButtonClick uses whichever button is active to
 * choose its action: accept adds a life, send returns a life to the sender, and both hide the card
 * and delete the message by its id.
 */
using UnityEngine;
using UnityEngine.UI;

public class InboxCard : MonoBehaviour
{
    [SerializeField] private Image m_profilePic;
    [SerializeField] private Text m_titleText;
    [SerializeField] private Text m_textField;
    [SerializeField] private GameObject m_acceptButton;
    [SerializeField] private GameObject m_sendButton;

    private FirebaseMessage m_firebaseMessage;
    private string m_firebaseMessageID;
    private Rect m_avatarRect;

    public void SetCard(FirebaseMessage message, string id)
    {   
        m_firebaseMessage = message;
        if (m_firebaseMessage.isAskForLifeMessage)
        {
            m_titleText.text = "Please help!";
            m_textField.text = m_firebaseMessage.FromName + " needs a life from you.";
        }
        else
        {
            m_titleText.text = "Glad to help!";
            m_textField.text = m_firebaseMessage.FromName + " sent you a life.";
             
        }

        m_firebaseMessageID = id;
        // The coroutine runs on FacebookManager rather than on this card, so deactivating the card
        // does not stop it, and SetAvatar runs whenever the picture arrives.
        FacebookManager.Instance.StartCoroutine(FacebookManager.Instance.GetUserPictureByID(message.FromID, (tex) => { SetAvatar(tex); }));
        m_acceptButton.SetActive(!message.isAskForLifeMessage);
        m_sendButton.SetActive(message.isAskForLifeMessage);
    }

    void SetAvatar(Texture2D tex)
    {
        m_avatarRect.Set(0, 0, tex.width, tex.height);
        // The rect covers the whole texture and the pivot sits at its center.
        m_profilePic.sprite = Sprite.Create(tex, m_avatarRect, Vector2.one * 0.5f);
    }

    public void ButtonClick()
    {
        // The accept button is active only for life-sent messages, so its state tells the two
        // message kinds apart.
        if(m_acceptButton.activeSelf)
        {
            gameObject.SetActive(false);
            LifeManager.instance.AddLife();
            FirebaseManager.Instance.DeleteMessage(m_firebaseMessageID);
        }
        else
        {
            gameObject.SetActive(false);
            FirebaseManager.Instance.SendLifeMessage(m_firebaseMessage.FromID);
            FirebaseManager.Instance.DeleteMessage(m_firebaseMessageID);
        }

    }
}
