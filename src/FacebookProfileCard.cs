/*
 * Shows a friend's name in a list card and builds the avatar sprite once the friend's Avatar
 * texture exists. A check mark, toggled by ButtonClick, decides whether AskLife and SendLife send
 * their Firebase request for this friend.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookProfileCard : MonoBehaviour
{
    [SerializeField] private GameObject m_checkMark;
    [SerializeField] private Image m_profilePic;
    [SerializeField] private Text m_profileName;
    private bool m_isSelected;
    private Friend m_friend;
    private Rect m_avatarRect;

    private void Update()
    {
        // Polled each frame because the avatar texture may arrive after SetCard; the null-sprite
        // check builds the sprite only once per assigned friend.
        if (m_friend != null && m_friend.Avatar != null && m_profilePic.sprite == null)
        {
            m_avatarRect.Set(0,0,m_friend.Avatar.width, m_friend.Avatar.height);
            // The rect covers the whole texture and the pivot sits at its center.
            m_profilePic.sprite = Sprite.Create(m_friend.Avatar, m_avatarRect, Vector2.one * 0.5f);
        }
    }

    public void SetCard(Friend friend)
    {
        m_checkMark.SetActive(false);
        // Clearing the sprite lets Update build a new one for the newly assigned friend.
        m_profilePic.sprite = null;
        m_friend = friend;
        m_profileName.text = friend.Name;
    }

    public void AskLife()
    {
        // Only a checked card sends the request.
        if(m_checkMark.activeSelf)
        {
            FirebaseManager.Instance.AskForLifeMessage(m_friend.Id);
        }
    }

    public void SendLife()
    {
        if(m_checkMark.activeSelf)
        {
            FirebaseManager.Instance.SendLifeMessage(m_friend.Id);
        }
    }

    public void ButtonClick()
    {
        SetActive(!m_checkMark.activeSelf);
    }

    public void SetActive(bool active)
    {
        m_checkMark.SetActive(active);
    }

}
