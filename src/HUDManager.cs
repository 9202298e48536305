/*
 * Controls the HUD: the top-row icons (hearts, coins, cones, settings), the inbox icon and the
 * bottom task and play buttons. Awake moves all of them off screen (top icons 150 up, task button
 * 300 left, play button and inbox 300 right) and disables the task button. ShowHUD brings them
 * back either by tween or by an instant reverse offset, and HideHUD tweens them out again. The
 * counters come from SaveManager's int data, and the remaining public methods open the matching
 * windows.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HUDManager : MonoBehaviour
{
    [SerializeField] private RectTransform m_heartIcon;
    [SerializeField] private Text m_heartNumberText;
    [SerializeField] private Text m_heartTimerText;

    [SerializeField] private RectTransform m_coinIcon;
    [SerializeField] private Text m_coinText;

    [SerializeField] private RectTransform m_coneIcon;
    [SerializeField] private Text m_coneText;

    [SerializeField] private RectTransform m_settingsIcon;
    [SerializeField] private RectTransform m_inboxIcon;
    private Vector2 m_inboxDefaultPos;

    [SerializeField] private Image m_taskButton;
    [SerializeField] private Image m_playButton;
    [SerializeField] private Text m_playButtonText;

    public static HUDManager instance;

    private void Awake()
    {
        instance = this;
        m_heartIcon.anchoredPosition += Vector2.up * 150;
        m_coinIcon.anchoredPosition += Vector2.up * 150;
        m_coneIcon.anchoredPosition += Vector2.up * 150;
        m_settingsIcon.anchoredPosition += Vector2.up * 150;
        m_taskButton.rectTransform.anchoredPosition += Vector2.left * 300;
        m_playButton.rectTransform.anchoredPosition += Vector2.right * 300;
        // The inbox position is recorded before the offset so ShowLetter can tween back to it.
        m_inboxDefaultPos = m_inboxIcon.anchoredPosition;
        m_inboxIcon.anchoredPosition += Vector2.right * 300;
        
        // The task button stays disabled until ActivateButtons enables it after the HUD is shown.
        m_taskButton.GetComponent<Button>().interactable = false;
        
    }

    private void Start()
    {
        UpdateTopRowInfo();
    }

    public void ShowLives()
    {
        NoMoreLivesWindow.instance.OpenWindow();
    }

    public void ShowShop()
    {
        ShopWindow.instance.OpenWindow();
        AnalyticsManager.ShopOpen();
    }

    public void ShowCones()
    {
        showCycle.instance.OpeWindow();
    }

    public void ShowSettings()
    {
        SettingsWindow.instance.OpenWindow();
    }

    public void ShowInbox()
    {
        if(TutorialManager.instance.m_isTutorial)
        {
            TutorialManager.instance.SetTutorial(14);
        }
        InboxWindow.instance.OpenInbox();
    }

    public void ShowHUD(bool bottomButtonsToo = true, bool instantaneously = false)
    {
        UpdateTopRowInfo();

        if (bottomButtonsToo)
        {
            ShowBottomHUD(instantaneously);
        }
        // Animated path: the top icons tween to y 0 over 0.35 s after a 0.15 s delay, and the task
        // button is enabled after 2 s.
        if(!instantaneously)
        {        
            m_heartIcon.DOAnchorPosY(0, 0.35f).SetDelay(0.15f);
            m_coinIcon.DOAnchorPosY(0, 0.35f).SetDelay(0.15f);
            m_coneIcon.DOAnchorPosY(0, 0.35f).SetDelay(0.15f);
            m_settingsIcon.DOAnchorPosY(0, 0.35f).SetDelay(0.15f);
            ShowLetter();

            StartCoroutine(ActivateButtons(2f));      
        }
        else
        {
            // These are relative shifts, so icons land in place only if they are still 150 above
            // it, as Awake leaves them.
            m_heartIcon.anchoredPosition += Vector2.up * -150;
            m_coinIcon.anchoredPosition += Vector2.up * -150;
            m_coneIcon.anchoredPosition += Vector2.up * -150;
            m_settingsIcon.anchoredPosition += Vector2.up * -150;
            ShowLetter(true);
            StartCoroutine(ActivateButtons(0));
        }
    }

    public void ShowLetter(bool instantaneously = false)
    {
        // The inbox icon appears only when LetterOpened is above 0 or there is at least one
        // Firebase message.
        if (SaveManager.instance.m_intsData[SaveData.LetterOpened] <= 0 && FirebaseManager.Instance.Messages.Count <= 0)
        {
            return;
        }

        if (instantaneously)
        {
            // Relative shift that undoes Awake's 300 offset.
            m_inboxIcon.anchoredPosition += Vector2.right * -300;
        }
        else
        {
            m_inboxIcon.DOAnchorPosX(m_inboxDefaultPos.x, 0.35f).SetEase(Ease.OutBack);
        }
    }

    public void HideLetter()
    {
        // Target x 300 matches the off-screen offset used in Awake.
        m_inboxIcon.DOAnchorPosX(300, 0.35f);
    }

    public void HideHUD()
    {
        m_heartIcon.DOAnchorPosY(150, 0.35f);
        m_coinIcon.DOAnchorPosY(150, 0.35f);
        m_coneIcon.DOAnchorPosY(150, 0.35f);
        m_settingsIcon.DOAnchorPosY(150, 0.35f);
        m_inboxIcon.DOAnchorPosX(300, 0.35f);
        HideLetter();
        HideBottomHUD();
    }

    public void ShowBottomHUD(bool instantaneously = false)
    {
        if (instantaneously)
        {
            // Relative shifts that undo Awake's offsets, whereas the tweens below go to the
            // absolute x of 0.
            m_playButton.rectTransform.anchoredPosition += Vector2.left * 300;
            m_taskButton.rectTransform.anchoredPosition += Vector2.right * 300;
        }
        else
        {
            m_playButton.rectTransform.DOAnchorPosX(0, 0.35f);
            m_taskButton.rectTransform.DOAnchorPosX(0, 0.35f);
        }
    }

    public void HideBottomHUD()
    {
        m_playButton.rectTransform.DOAnchorPosX(300, 0.35f);
        m_taskButton.rectTransform.DOAnchorPosX(-300, 0.35f);
    }

    IEnumerator ActivateButtons(float time)
    {
        yield return new WaitForSeconds(time);
        // Only the task button is enabled here; the play button is never disabled by this class.
        m_taskButton.GetComponent<Button>().interactable = true;
    }

    public void UpdateTopRowInfo()
    {
        m_coneText.text = SaveManager.instance.m_intsData[SaveData.ConesAmount].ToString();
        m_coinText.text = SaveManager.instance.m_intsData[SaveData.CoinsAmount].ToString();
        // The play button label shows the next level number.
        m_playButtonText.text = SaveManager.instance.m_intsData[SaveData.NextLevel].ToString();
    }

    public void UpdateLife(string lives)
    {
        m_heartNumberText.text = lives;
    }

    public void UpdateLifeTimer(string time)
    {
        m_heartTimerText.text = time;
    }

    public void PlayButton()
    {
        PlayLevel.instance.OpenWindow();
        HideHUD();
    }

}
