/*
 * Shows the out-of-lives window with art chosen from the saved lives count. From it the player can
 * spend coins to refill lives, fall through to the shop, or open the send and ask windows. Awake
 * publishes the static instance, and UpdateLifeText takes the countdown string supplied by
 * callers.
 */
using UnityEngine;
using UnityEngine.UI;


public class NoMoreLivesWindow : Window
{
    [SerializeField] Sprite m_window1;
    [SerializeField] Sprite m_window2;
    [SerializeField] Sprite m_window3;
    [SerializeField] Image m_windowImage;
    [SerializeField] Text m_nextLifeText;
    [SerializeField] Text m_replenishText;
    public static NoMoreLivesWindow instance;

    protected override void Awake()
    {
        instance = this;

        base.Awake();
    }

    public override void OpenWindow(float delay = 0, System.Action onClose = null)
    {
        // Zero lives uses the first sprite, 1 to 4 the second, and anything else the third with
        // the countdown label blanked; for example 3 lives picks m_window2.
        if (SaveManager.instance.m_intsData[SaveData.LivesAmount] == 0)
        {
            m_windowImage.sprite = m_window1;
        }
        else if (SaveManager.instance.m_intsData[SaveData.LivesAmount] < 5)
        {
            m_windowImage.sprite = m_window2;
        }
        else
        {
            m_windowImage.sprite = m_window3;
            m_nextLifeText.text = string.Empty;
        }
        base.OpenWindow(delay, onClose);
    }

    public void SendLives()
    {
        SendLivesWindow.instance.OpenWindow();
    }

    public void AskForLives()
    {
        AskForLivesWindow.instance.OpenWindow();
    }

    public void RefillLives()
    {

        // The price is parsed from the replenish label, so it must hold a plain integer; for
        // example 900 coins against a price of 500 refills and leaves 400. Without enough coins
        // the shop opens instead, and if lives can't be refilled nothing happens.
        if (SaveManager.instance.m_intsData[SaveData.CoinsAmount] >= int.Parse(m_replenishText.text) && LifeManager.instance.CanRefillLives())
        {
            LifeManager.instance.RefillLives();
            SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, -int.Parse(m_replenishText.text));
            HUDManager.instance.UpdateTopRowInfo();
        }
        else if (LifeManager.instance.CanRefillLives())
        {
            ShopWindow.instance.OpenWindow();
        }
    }

    public void UpdateLifeText(string lifeTimer)
    {
        // Skips the update when no label is assigned.
        if (m_nextLifeText != null)
        {
            m_nextLifeText.text = lifeTimer;
        }
    }
}
