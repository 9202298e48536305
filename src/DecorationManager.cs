/*
 * Runs the decoration picker for one task at a time: it slides its panel and check and cancel
 * buttons in and out, lets the player choose among variants, and previews each choice on the
 * task's DecorationTaskManager, found in GameManager.m_tasks by the task's name. Chosen and
 * unlocked variants are kept in PlayerPrefs under keys made from the save key plus the task name;
 * the unlocked list is a comma-separated string of variant indices. Applying places the items,
 * saves progress and charges coins for a newly unlocked variant. Cancelling restores the saved
 * variant, or hides the task object if none is saved. m_task must be set before ShowDecoration is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UI elements for one variant button; array index i matches decoration config index i.
/// </summary>
[System.Serializable]
public class DecorationManagerConfig
{
	public Image m_selectionButtons;
	public Image m_decorationImages;
	public GameObject m_decorationBubble;
	public Text m_decorationText;
	public GameObject m_alreadyPurchased;
	public GameObject m_coin;
	public Text m_coinAmountText;
}

public class DecorationManager : MonoBehaviour
{    
	[HideInInspector]
	public TaskConfig m_task;
    [SerializeField] private GameObject m_collider;
    [SerializeField] private RectTransform m_bottomPanel;
    private Vector2 m_bottomPanelDefaultPos;
    [SerializeField] private RectTransform m_checkButton;
    private Vector2 m_checkButtonDefaultPos;
    [SerializeField] private RectTransform m_cancelButton;
    private Vector2 m_cancelButtonDefaultPos;
    public DecorationManagerConfig[] m_buttonsConfig;
	[SerializeField] private Sprite m_notSelectedBG;
	[SerializeField] private Sprite m_selectedBG;
	[SerializeField] protected AudioClip m_audioIN;
	[SerializeField] protected AudioClip m_audiOut;
    /// <summary>
    /// Index of the variant being previewed; written to PlayerPrefs on apply.
    /// </summary>
    private int m_selectedVariant;

    public static DecorationManager instance;

    private void Awake()
    {    
        instance = this;
        m_collider.SetActive(false);
		// Records each element's laid-out position before moving it off screen, so the show and
		// hide tweens have a fixed target. Reversing this order would store the off-screen
		// position as the default.
		m_bottomPanelDefaultPos = m_bottomPanel.anchoredPosition;
		m_bottomPanel.anchoredPosition -= Vector2.up * 400;
        m_checkButtonDefaultPos = m_checkButton.anchoredPosition;
        m_checkButton.anchoredPosition += Vector2.right * 250;
        m_cancelButtonDefaultPos = m_cancelButton.anchoredPosition;
        m_cancelButton.anchoredPosition -= Vector2.right * 250;
        HideBubbles();
    }

    /// <summary>
    /// The order matters: PlaceItems starts a coroutine, which runs until its first yield and reads
    /// m_inEditMode there, so it still sees the edit-mode value before it is cleared below.
    /// </summary>
    public void ApplyButton()
    {
        GameManager.instance.m_tasks[m_task.name].PlaceItems(TutorialManager.instance.m_isTutorialChangeVariation); 

        if (!GameManager.instance.m_inEditMode)
        {
            // The completed-task number is read from the task name from index 5 onward. For
            // example, a name whose tail is "7" saves 7. int.Parse throws if that tail is not an
            // integer.
            SaveManager.instance.SaveInt(SaveData.TaskCompleted, int.Parse(m_task.name.Substring(5)));
            SaveManager.instance.Save();
        }

        GameManager.instance.m_inEditMode = false;
        HideDecoration();
        PlayerPrefs.SetInt(SaveData.ChosenItemVariant.ToString() + m_task.name, m_selectedVariant);
        if (TutorialManager.instance.m_isTutorialChangeVariation)
        {
            PlayLevel.instance.OpenWindow();
            HUDManager.instance.HideHUD();
            TutorialManager.instance.m_isTutorialChangeVariation = false;
        }

        // When no unlocked list exists yet, the selected variant becomes its only entry, and no
        // coins are taken on this branch.
        if (!PlayerPrefs.HasKey(SaveData.UnlockedItemVariant.ToString() + m_task.name))
        {
            PlayerPrefs.SetString(SaveData.UnlockedItemVariant.ToString() + m_task.name, m_selectedVariant.ToString());
        }
        else
        {
            string[] values = PlayerPrefs.GetString(SaveData.UnlockedItemVariant.ToString() + m_task.name, string.Empty).Split(',');

            // Stops here if the variant is already unlocked, so owned variants are not charged
            // again.
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == m_selectedVariant.ToString())
                    return;
            }

            // Appends the new index and deducts that variant's cost. For example, a stored list
            // "0,2" with variant 1 chosen becomes "0,2,1".
            PlayerPrefs.SetString(SaveData.UnlockedItemVariant.ToString() + m_task.name, PlayerPrefs.GetString(SaveData.UnlockedItemVariant.ToString() + m_task.name) + "," + m_selectedVariant.ToString());

            SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, -GameManager.instance.m_tasks[m_task.name].m_decorationConfig[m_selectedVariant].m_cost);
            HUDManager.instance.UpdateTopRowInfo();
        }
    }


    public void CancelButton()
    {
        HideDecoration();
        // Passes the tutorial flag as it is now, because it is cleared later in this method,
        // before the coroutine reads it.
        StartCoroutine(CancelButtonCoroutine(TutorialManager.instance.m_isTutorialChangeVariation));    

        if (!GameManager.instance.m_inEditMode)
        {
            // Outside edit mode, adds the task's m_conesNeeded back to the cones and takes one off
            // the completed-task count.
            SaveManager.instance.SetIntAdd(SaveData.ConesAmount, m_task.m_conesNeeded);
            SaveManager.instance.SetIntAdd(SaveData.AmountCompletedTasks, -1);
        }
        else
        {
            GameManager.instance.m_inEditMode = false;
        }

        HUDManager.instance.UpdateTopRowInfo();

        // With no saved choice, the task object is hidden again. Otherwise the preview is reset to
        // the saved variant.
        if (!PlayerPrefs.HasKey(SaveData.ChosenItemVariant.ToString() + m_task.name))
        {
            GameManager.instance.m_tasks[m_task.name].SetItem(false);
        }
        else
        {
            GameManager.instance.m_tasks[m_task.name].SwapVariation(PlayerPrefs.GetInt(SaveData.ChosenItemVariant.ToString() + m_task.name));
        }
        if (TutorialManager.instance.m_isTutorialChangeVariation)
        {
            PlayLevel.instance.OpenWindow();
            HUDManager.instance.HideHUD();
            TutorialManager.instance.m_isTutorialChangeVariation = false;
        }
    }

    /// <summary>
    /// Waits one second, then shows the HUD unless the cancel came from the variation tutorial.
    /// </summary>
    IEnumerator CancelButtonCoroutine(bool isTutorialChangeVariation)
    {
        yield return new WaitForSeconds(1);
        if(!isTutorialChangeVariation)
        {
            HUDManager.instance.ShowHUD(true);
        }
    }

    public void ShowDecoration()
    {
		// Increments the open-window count; HideDecoration decrements it, so each show must be
		// paired with one hide.
		GameManager.instance.m_windowsOpened++;
        SoundManager.instance.PlaySound(m_audioIN);
        HideBubbles();
                
        GameManager.instance.m_tasks[m_task.name].SetItem(true);
        // Preselects the saved variant, or 0 if none is saved. SetButtonSelection also swaps the
        // preview and refreshes the bubbles.
        SetButtonSelection(PlayerPrefs.GetInt(SaveData.ChosenItemVariant.ToString() + m_task.name, 0));

        m_collider.SetActive(true);
        
        // m_decorationConfig needs at least as many entries as there are buttons, or this indexing
        // throws.
        for (int i = 0; i < m_buttonsConfig.Length; i++)
        {
            m_buttonsConfig[i].m_decorationImages.sprite = GameManager.instance.m_tasks[m_task.name].m_decorationConfig[i].m_sprite;
        }

        m_bottomPanel.DOAnchorPos(m_bottomPanelDefaultPos, 0.35f);
        m_checkButton.DOAnchorPos(m_checkButtonDefaultPos, 0.25f).SetDelay(0.25f);

        // During the tutorial the cancel button stays off screen, so the player can only confirm.
        if (!TutorialManager.instance.m_isTutorial)
            m_cancelButton.DOAnchorPos(m_cancelButtonDefaultPos, 0.25f).SetDelay(0.25f);

        for (int i = 0; i < m_buttonsConfig.Length; i++)
        {
            m_buttonsConfig[i].m_coinAmountText.text = GameManager.instance.m_tasks[m_task.name].m_decorationConfig[i].m_cost.ToString();
            m_buttonsConfig[i].m_decorationText.text = GameManager.instance.m_tasks[m_task.name].m_decorationConfig[i].m_name;
        }

        GameManager.instance.m_tasks[m_task.name].StartGlow();


    }

    private void HideDecoration()
    {
		GameManager.instance.m_windowsOpened--;
        SoundManager.instance.PlaySound(m_audiOut);
        TutorialManager.instance.SetTutorial(4);
        m_collider.SetActive(false);
        
        m_bottomPanel.DOAnchorPos(m_bottomPanelDefaultPos + Vector2.up * -400, 0.35f);
        m_checkButton.DOAnchorPos(m_checkButtonDefaultPos + Vector2.right * 250, 0.25f).SetDelay(0.15f);
        m_cancelButton.DOAnchorPos(m_cancelButtonDefaultPos - Vector2.right * 250, 0.25f).SetDelay(0.15f);
    }

	/// <summary>
	/// Selects a variant by index. An index outside the buttons still sets m_selectedVariant, but
	/// no button is highlighted and no variation is swapped.
	/// </summary>
	public void SetButtonSelection (int selection)
	{
    	m_selectedVariant = selection;
		for (int i = 0; i < m_buttonsConfig.Length; i++)
		{
			if (i == selection)
			{
				m_buttonsConfig[i].m_selectionButtons.sprite = m_selectedBG;
                GameManager.instance.m_tasks[m_task.name].SwapVariation(i);
			}
			else
			{
				m_buttonsConfig[i].m_selectionButtons.sprite = m_notSelectedBG;
			}
		}

        UpdateBubble();
	}

    /// <summary>
    /// Selects a variant by matching the pressed transform against each selection image's
    /// transform. If nothing matches, every button is drawn unselected and m_selectedVariant keeps
    /// its old value.
    /// </summary>
    public void SelectButton(Transform button)
    {   
		for (int i = 0; i < m_buttonsConfig.Length; i++)
		{
			if (m_buttonsConfig[i].m_selectionButtons.transform == button)
			{
				m_buttonsConfig[i].m_selectionButtons.sprite = m_selectedBG;
                GameManager.instance.m_tasks[m_task.name].SwapVariation(i);
                m_selectedVariant = i;
			}
			else
			{
				m_buttonsConfig[i].m_selectionButtons.sprite = m_notSelectedBG;
			}
		}

        UpdateBubble();
    }

    void UpdateBubble()
    {
        // Before any variant has been chosen for this task, all bubbles stay hidden.
        if (!PlayerPrefs.HasKey(SaveData.ChosenItemVariant.ToString() + m_task.name))
        {
            return;
        }
        
        for (int i = 0; i < m_buttonsConfig.Length; i++)
        {
            m_buttonsConfig[i].m_decorationBubble.SetActive(true);
            m_buttonsConfig[i].m_coin.SetActive(true);
            m_buttonsConfig[i].m_alreadyPurchased.SetActive(false);

            // For each button, shows the purchased mark instead of the coin when its index is in
            // the unlocked list, and keeps the bubble only for the selected one. For example, with
            // unlocked "0,2" and variant 2 selected, only button 2's bubble shows, marked as
            // purchased.
            string[] values = PlayerPrefs.GetString(SaveData.UnlockedItemVariant.ToString() + m_task.name, string.Empty).Split(',');

            for (int j = 0; j < values.Length; j++)
            {

                if(values[j] == i.ToString())
                {
                    m_buttonsConfig[i].m_coin.SetActive(false);
                    m_buttonsConfig[i].m_alreadyPurchased.SetActive(true);
                }
            }

            if (i != m_selectedVariant)
            {
                m_buttonsConfig[i].m_decorationBubble.SetActive(false);
            }
        }
    }

    void HideBubbles()
    {
        for (int i = 0; i < m_buttonsConfig.Length; i++)
        {
            HideBubble(i);
        }
    }

    void HideBubble(int bubbleNumber)
	{
        m_buttonsConfig[bubbleNumber].m_decorationBubble.SetActive(false);
    }
}
