/*
 * Window that lists Facebook friends as selectable cards. Awake builds the cards if the user is
 * already logged in. SetCards rebuilds them from a friend list, one card per frame. SelectAll
 * toggles the select-all checkmark and sets every card to match it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManageLivesWindow : Window
{
    [SerializeField] private GameObject m_selectAllCheckmark;
    [SerializeField] private RectTransform m_cardParent;
    [SerializeField] private GameObject m_cardPrefab;
    [SerializeField] private GameObject m_connectToFacebookButton;
    [SerializeField] private GameObject m_noFriendsText;
    protected List<FacebookProfileCard> m_cardsList = new List<FacebookProfileCard>();

    int m_cardCount;

    protected override void Awake()
    {
        m_noFriendsText.SetActive(false);
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            SetCards(FacebookManager.Instance.Friends);
        }
        base.Awake();
        m_selectAllCheckmark.SetActive(false);
    }

    public void SelectAll()
    {
        m_selectAllCheckmark.SetActive(!m_selectAllCheckmark.activeSelf);
        foreach (FacebookProfileCard card in m_cardsList)
        {
            card.SetActive(m_selectAllCheckmark.activeSelf);
        }
    }

    public void SetCards(List<Friend> friends)
    {
        m_connectToFacebookButton.SetActive(false);
        // The coroutine runs on FacebookManager, so it is tied to that object's lifetime rather
        // than this window's.
        FacebookManager.Instance.StartCoroutine(CreateCards(friends));
    }

    private IEnumerator CreateCards(List<Friend> friends)
    {
        m_cardCount = 0;
        // Earlier cards are destroyed first, so calling SetCards again replaces the list instead
        // of adding to it.
        foreach (FacebookProfileCard card in m_cardsList)
        {
            Destroy(card.gameObject);
        }
        m_cardsList.Clear();
        m_cardParent.anchoredPosition = Vector2.zero;
        foreach (Friend item in friends)
        {
            m_cardsList.Add(Instantiate(m_cardPrefab, m_cardParent).GetComponent<FacebookProfileCard>());
            m_cardsList[m_cardsList.Count - 1].SetCard(item);
            m_cardCount++;

            // Checked after each card is added, so at most 24 cards are created: the 24th card
            // makes the count 24, which is above 23, and the loop breaks.
            if (m_cardCount > 23)
            {
                break;
            }

            yield return null;
        }

        // The no-friends text shows only when the list produced no cards.
        if (m_cardCount == 0)
        {
            m_noFriendsText.SetActive(true);
        }
        else
        {
            m_noFriendsText.SetActive(false);
        }

        yield return null;
    }
}
