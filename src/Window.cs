/*
 * Base for animated pop-up windows. Awake hides the panel and a transparent background, OpenWindow
 * fades the background in and scales the panel up, and Close reverses both. Subclasses hook
 * OpenWindowCallback and CloseCallback, which run when the fade-in and the shrink finish. The
 * onClose action runs after the window is hidden.
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class Window : MonoBehaviour
{
    [SerializeField] protected RectTransform m_window;
    public Image m_background;

    protected Color m_backgroudDefaultColor;

    [SerializeField] protected AudioClip m_audioIN;
    [SerializeField] protected AudioClip m_audiOut;

    private System.Action m_onCLose;

    protected virtual void Awake()
    {
        m_window.gameObject.SetActive(false);
        m_background.gameObject.SetActive(false);

        // The inspector color is stored before the background is made transparent, so opening can
        // fade back to it.
        m_backgroudDefaultColor = m_background.color;
        m_background.color = Color.black * 0;
    }

    public virtual void OpenWindow(float delay = 0f, System.Action onClose = null)
    {
        m_onCLose = onClose;
        
        if (GameManager.instance)
        {
            GameManager.instance.m_windowsOpened++;
        }
        SoundManager.instance.PlaySound(m_audioIN, false);
        m_window.gameObject.SetActive(true);
        m_background.gameObject.SetActive(true);
        m_background.color = Color.black * 0;
        m_background.DOColor(m_backgroudDefaultColor, .35f).SetDelay(delay).OnComplete(OpenWindowCallback);

        // Starting from zero scale lets the OutBack ease overshoot slightly before settling at
        // full size.
        m_window.localScale = Vector3.zero;
        m_window.DOScale(Vector3.one, .35f).SetEase(Ease.OutBack).SetDelay(delay);
    }

    public virtual void OpenWindowCallback()
    {
    }

    public virtual void Close()
    {
        if (GameManager.instance)
        {
            GameManager.instance.m_windowsOpened--;
        }
        SoundManager.instance.PlaySound(m_audiOut, false);
        m_background.DOColor(Color.black * 0, .35f);
        m_window.DOScale(Vector3.zero, .35f).SetEase(Ease.InBack).OnComplete(CloseCallback);
    }


    public virtual void CloseCallback()
    {
        m_window.gameObject.SetActive(false);
        m_background.gameObject.SetActive(false);

        if (m_onCLose != null)
        {
            m_onCLose();
        }
    }
}
