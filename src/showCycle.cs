/*
 * Runs a popup window that fades in its background and then reveals images one by one, with
 * matching arrows, before showing a tap-to-continue prompt. Opening and closing change a shared
 * open-window count on GameManager. Both reset the window to hidden and transparent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class showCycle : MonoBehaviour
{
    [SerializeField]
    private Image m_background;
    private Color m_backgroundDefaultColor;
    [SerializeField]
    private GameObject m_tapToContinueGameObject;
    public Image[] images;
    public Image[] arrows;

    public static showCycle instance;

    private void Awake()
    {
        instance = this;
        // The background colour from the scene is stored before Reset makes it transparent, so
        // Anim can fade back to it.
        m_backgroundDefaultColor = m_background.color;
        Reset();
    }

    public void OpeWindow()
    {
        GameManager.instance.m_windowsOpened++;
        Reset();
        Anim();
    }
    private void Reset()
    {
        m_background.color = Color.black * 0;
        m_background.gameObject.SetActive(false);
        m_tapToContinueGameObject.SetActive(false);
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = Color.white * 0;
            // Arrows are matched to images by index, and any arrows past the number of images are
            // never shown.
            if (i < arrows.Length)
                arrows[i].color = Color.white * 0;
        }


    }

    private void Anim()
    {
        m_background.gameObject.SetActive(true);
        m_background.DOColor(m_backgroundDefaultColor, 0.5f);

        Sequence seq = DOTween.Sequence();

        for (int i = 0; i < images.Length; i++)
        {
            // The next image starts when the longest tween in the step ends. The 1.5s arrow fade
            // stretches a step, so three images and two arrows take 1.5 + 1.5 + 1 = 4s.
            seq.Append(images[i].DOColor(Color.white, 1));
            if (i < arrows.Length)
                seq.Join(arrows[i].DOColor(Color.white, 1.5f));
        }

        // The prompt only becomes active once every image and arrow tween has finished.
        seq.OnComplete(FinishedAnim);
    }

    private void FinishedAnim()
    {
        m_tapToContinueGameObject.SetActive(true);
    }

    public void Close()
    {
        GameManager.instance.m_windowsOpened--;
        Reset();
    }
}
