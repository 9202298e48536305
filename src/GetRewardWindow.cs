/*
 * Shows the reward for the present selected by the saved NextPresent index. On opening it plays
 * the present animation and, after 1.5 seconds, tweens the coin and its amount in from below,
 * small and transparent. GetReward then pays those coins, stores the present's next task as
 * available, rebuilds the task list and sets NextDialogue to -1.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameManager;

public class GetRewardWindow : Window
{
    [SerializeField]
    private SpineController m_present;

    [SerializeField]
    private Image m_coin;
    private Vector2 m_coinDefaultPos;
    private Color m_coinAlphaColor;
    private Vector2 m_coinDefaultSizeDelta;

    [SerializeField]
    private Text m_coinAmountText;
    private Color m_coinAmountTextDefaultColor;

    public static GetRewardWindow instance;
    protected override void Awake()
    {
        instance = this;
        base.Awake();

        // Resting position, size and text colour are kept so each opening can offset from them and
        // tween back.
        m_coinDefaultPos = m_coin.rectTransform.anchoredPosition;
        m_coinAlphaColor = new Color(1, 1, 1, 0);
        m_coinAmountTextDefaultColor = m_coinAmountText.color;
        m_coinDefaultSizeDelta = m_coin.rectTransform.sizeDelta;
    }

    public override void OpenWindow(float delay = 0f, System.Action onClose = null)
    {
        base.OpenWindow(delay, onClose);

        m_present.Play();

        // Moves the coin 200 units below wherever it is now and shrinks it to a quarter size, so
        // CoinAnim can tween it back to the stored values.
        m_coin.rectTransform.anchoredPosition -= Vector2.up * 200;
        m_coin.color = m_coinAlphaColor;
        m_coinAmountText.color = m_coinAlphaColor;
        m_coinAmountText.text = GameManager.instance.m_presents[SaveManager.instance.m_intsData[SaveData.NextPresent]].m_coinsReward.ToString();
        m_coin.rectTransform.sizeDelta = m_coinDefaultSizeDelta * 0.25f;

        StartCoroutine(CoinAnim());
    }

    private IEnumerator CoinAnim()
    {
        yield return new WaitForSeconds(1.5f);

        m_coin.rectTransform.DOAnchorPos(m_coinDefaultPos, 0.35f);
        m_coin.rectTransform.DOSizeDelta(m_coinDefaultSizeDelta, 0.35f);
        m_coin.DOColor(Color.white, 0.35f);
        m_coinAmountText.DOColor(m_coinAmountTextDefaultColor, 0.35f);
    }

    public override void Close()
    {
        base.Close();       
    }

    public void GetReward()
    {
        Close();
        SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, GameManager.instance.m_presents[SaveManager.instance.m_intsData[SaveData.NextPresent]].m_coinsReward);
        HUDManager.instance.UpdateTopRowInfo();

        // Substring(5) drops the first five characters of the task asset's name; a name shorter
        // than five characters throws.
        SaveManager.instance.SaveString(SaveData.AvailableTasks, GameManager.instance.m_presents[SaveManager.instance.m_intsData[SaveData.NextPresent]].m_nextTask.name.Substring(5));
        TaskWindow.instance.CreateTasks();

        SaveManager.instance.SaveInt(SaveData.NextDialogue, -1);
    }

}
