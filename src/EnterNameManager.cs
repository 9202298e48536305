/*
 * Shows a modal name-entry window with a scale-and-fade tween, lets the OK button work only while
 * the typed text is non-empty, and on confirm stores the text as the player name and hides the
 * window. Awake records the default colors, makes everything transparent and deactivates the
 * object. ShowEnterNameManager(true) adds one to GameManager's open-window count and tweens back
 * to the recorded colors, and a call with false subtracts one and fades out. m_canClick turns true
 * only when the show tween completes, and completing the hide tween deactivates the object and
 * moves the dialogue on.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnterNameManager : MonoBehaviour
{
    [SerializeField] private Image m_background;
    private Color m_backgroundDefaultColor;
    [SerializeField] private Image m_screen;

    [SerializeField] private InputField m_inputField;
    [SerializeField] private Text m_inputText;
    private Color m_inputTextDefaultColor;

    [SerializeField] private Image m_okButton;
    [SerializeField] private Sprite m_normalButton;
    [SerializeField] private Sprite m_grayButton;

    [SerializeField]
    protected AudioClip m_audioIN;

    [SerializeField]
    protected AudioClip m_audiOut;

    /// <summary>
    /// Set only when the show tween finishes and cleared on every ButtonDown, so a press during the
    /// opening animation or a repeated press does not start another hide.
    /// </summary>
    private bool m_canClick;
    public static EnterNameManager instance;

    void Awake()
    {
        instance = this;
        // The defaults must be read before the line below overwrites them, because the show tween
        // fades back to these values.
        m_inputTextDefaultColor = m_inputText.color;
        m_backgroundDefaultColor = m_background.color;

        // Color.black * 0f is (0,0,0,0), so every element starts fully transparent before the
        // first show.
        m_background.color = m_okButton.color = m_screen.color = m_inputText.color = m_okButton.color = Color.black * 0f;
        gameObject.SetActive(false);
    }

    [ContextMenu("Show")]
    public void Show()
    {
        ShowEnterNameManager(!gameObject.activeSelf);
    }

    public void ShowEnterNameManager(bool show)
    {
        if (show)
        {
            GameManager.instance.m_windowsOpened++;
            SoundManager.instance.PlaySound(m_audioIN);
            // Starts at a quarter of full size so the OutBack ease grows to full scale with a
            // slight overshoot.
            m_screen.transform.localScale = Vector3.one * 0.25f;
            gameObject.SetActive(true);
            float time = 0.35f;
            m_screen.transform.DOScale(Vector3.one, time).SetEase(Ease.OutBack);
            m_background.DOColor(m_backgroundDefaultColor, time);
            m_inputText.DOColor(m_inputTextDefaultColor, time);
            m_screen.DOColor(Color.white, time);
            // Only this tween carries the completion callback, and all four tweens share the 0.35
            // s duration, so clicks are enabled once the whole window has appeared.
            m_okButton.DOColor(Color.white, time).OnComplete(ShowScreenCallback);
            m_inputField.Select();
        }
        else
        {
            GameManager.instance.m_windowsOpened--;
            SoundManager.instance.PlaySound(m_audiOut);
            float time = 0.35f;
            m_screen.transform.DOScale(Vector3.one * 0.25f, time).SetEase(Ease.InBack);
            // Each fade runs for 0.1 s (0.35 − 0.25) after a 0.25 s delay, so the colors clear
            // just as the 0.35 s shrink ends.
            m_background.DOColor(Color.black * 0f, time - 0.25f).SetDelay(0.25f);
            m_inputText.DOColor(Color.black * 0f, time - 0.25f).SetDelay(0.25f);
            m_screen.DOColor(Color.black * 0f, time - 0.25f).SetDelay(0.25f);
            m_okButton.DOColor(Color.black * 0f, time - 0.25f).OnComplete(HideScreenCallback).SetDelay(0.25f);
        }
    }

    private void ShowScreenCallback()
    {
        m_canClick = true;
    }

    private void HideScreenCallback()
    {
        gameObject.SetActive(false);
        // Once hidden, control goes back to the dialogue sequence.
        DialogueManager.instance.PlayNext();
    }

    public void ValueChanged()
    {
        StartCoroutine(ValueChangedCoroutine());
    }

    IEnumerator ValueChangedCoroutine()
    {
        yield return null; //Wait for the text to be updated.
        // Empty text disables the Button and shows the gray sprite, and any other text re-enables
        // it with the normal sprite.
        if (m_inputText.text == string.Empty)
        {
            m_okButton.GetComponent<Button>().interactable = false;
            m_okButton.sprite = m_grayButton;
        }
        else
        {
            m_okButton.GetComponent<Button>().interactable = true;
            m_okButton.sprite = m_normalButton;
        }
    }

    /// <summary>
    /// The name is saved on every call, even when m_canClick is false and the window stays open.
    /// </summary>
    public void ButtonDown()
    {
        if (m_canClick)
        {
            ShowEnterNameManager(false);
        }

        m_canClick = false;
        SaveManager.instance.SaveString(SaveData.PlayerName, m_inputText.text);
    }
}
