/*
 * Fills a feed entry from its avatar and text, replacing each '&' in the text with the saved
 * player name, and when locked collapses the entry to zero height while keeping its width.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedEntries : UnlockBySaveData
{
    [Header("Configs")]
    [SerializeField]
    private CharacterAvatar m_avatar;
    [SerializeField]
    private string m_text;

    [Header("References")]
    [SerializeField]
    private RectTransform m_rectTransform;
    [SerializeField]
    private Image m_image;
    [SerializeField]
    private Text m_nameField;
    [SerializeField]
    private Text m_textField;

    private Vector2 m_defaultSize;

    private string[] m_textParts;

    private void Awake()
    {
        // Unity runs Awake before the base class's OnEnable, so the full size is captured before
        // SetAvailability can collapse it.
        m_defaultSize = m_rectTransform.sizeDelta;
    }
    private void Start()
    {
        m_image.sprite = m_avatar.m_feedSprite;
        m_nameField.text = m_avatar.m_name;
        // For example "Hi &!" splits into "Hi " and "!", giving "Hi " + name + "!"; text without
        // any '&' gets no name inserted.
        m_textParts = m_text.Split('&');

        m_textField.text = string.Empty;
        for (int i = 0; i < m_textParts.Length; i++)
        {
            m_textField.text += m_textParts[i];
            if (i < m_textParts.Length - 1)
            {
                m_textField.text += SaveManager.instance.m_stringsData[SaveData.PlayerName];
            }
        }
    }

    public override void SetAvailability(bool value)
    {
        base.SetAvailability(value);

        if (value)
        {
            m_rectTransform.sizeDelta = m_defaultSize;
        }
        else
        {
            m_rectTransform.sizeDelta = Vector2.right * m_defaultSize.x;
        }
    }
}
