/*
 * Runs the inbox: when stored messages exist it opens the card list, otherwise it shows the letter
 * chosen by the saved CurrLetter index. The card list is rebuilt whenever FirebaseManager raises
 * OnNewMessages, subscribed in Start and removed in OnDestroy. Collect pays 500 coins, sets
 * LetterOpened to 0, animates the letter away and can start the letter's dialogue.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InboxWindow : Window
{
    [SerializeField]
    private RectTransform m_cardParent;
    [SerializeField]
    private GameObject m_cardPrefab;

    protected List<InboxCard> m_cardsList = new List<InboxCard>();

    public LetterConfig[] m_letters;
    public Image m_letterImage;

    private Color m_hiddenColor;

    private int m_dummyInt;

    public static InboxWindow instance;
    protected override void Awake()
    {
        instance = this;
        m_letterImage.gameObject.SetActive(false);

        m_hiddenColor = new Color(1, 1, 1, 0);

        base.Awake();
    }

    void Start()
    {
        FirebaseManager.Instance.OnNewMessages += UpdateMessages;
    }

    private void OnDestroy()
    {
        // Skipping the unsubscribe when the manager no longer exists avoids a null reference.
        if (FirebaseManager.Instance != null)
        {
            FirebaseManager.Instance.OnNewMessages -= UpdateMessages;
        }
    }

    public void OpenInbox()
    {
        if (FirebaseManager.Instance.Messages.Count > 0)
        {
            OpenWindow(0);
        }
        else
        {
            OpenLetter();
        }
    }

    private void OpenLetter()
    {
        m_letterImage.gameObject.SetActive(true);
        m_letterImage.rectTransform.DOScale(Vector3.zero, 0.35f).From().SetEase(Ease.OutBack);
        // Multiplying by zero gives fully transparent black, the start point for the fade to
        // white.
        m_letterImage.color *= 0;
        m_letterImage.DOColor(Color.white, 0.35f);

        m_letterImage.sprite = m_letters[SaveManager.instance.m_intsData[SaveData.CurrLetter]].m_sprite;

        m_background.gameObject.SetActive(true);
        m_background.color = m_hiddenColor;
        m_background.DOColor(m_backgroudDefaultColor, 0.35f);
    }

    private void CloseLetter()
    {
        m_letterImage.DOColor(m_hiddenColor, 0.35f);
        m_letterImage.rectTransform.DOScale(Vector3.zero, 0.35f);

        // Color.black * 0 is (0,0,0,0), so the background fades out; the window then shrinks and
        // CloseCallback runs when the scale tween ends.
        m_background.DOColor(Color.black * 0, 0.35f);

        m_window.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).OnComplete(CloseCallback);
    }


    public void Collect()
    {
        SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, 500);
        SaveManager.instance.SaveInt(SaveData.LetterOpened, 0);
        HUDManager.instance.UpdateTopRowInfo();
        CloseLetter();

        HUDManager.instance.HideLetter();

        // Letters without a dialogue only pay and close; otherwise the HUD is hidden while the
        // dialogue plays.
        if (m_letters[SaveManager.instance.m_intsData[SaveData.CurrLetter]].m_dialogueToPlay != null)
        {
            HUDManager.instance.HideHUD();
            DialogueManager.instance.SetDialogue(m_letters[SaveManager.instance.m_intsData[SaveData.CurrLetter]].m_dialogueToPlay);
        }
    }

    /// <summary>
    /// Replaces the old cards with one card for every kept message. Cards are indexed by count, so
    /// list and messages stay in the same order.
    /// </summary>
    private void UpdateMessages()
    {
        foreach (InboxCard card in m_cardsList)
        {
            Destroy(card.gameObject);
        }
        m_cardsList.Clear();
        // index always equals the position of the card just added, since the list was cleared
        // first.
        int index = 0;
        foreach (var msg in FirebaseManager.Instance.Messages)
        {
            m_cardsList.Add(Instantiate(m_cardPrefab, m_cardParent).GetComponent<InboxCard>());
            m_cardsList[index].SetCard(msg.Value, msg.Key);
            index++;
        }
    }
}
