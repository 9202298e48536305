/*
 * Drives one task row in the HUD. SetTask fills the row from a TaskConfig and pops it in; for a
 * completed task it also fills a check mark and slides the row off. ButtonPress picks the outcome:
 * OpenNewArea tasks go on at once, other tasks spend cones when the saved amount is enough and
 * show a floating cost label first, and otherwise a not-enough-cones window opens.
 * ConeAnimationCallback then closes the task window and, by the task's follow-up kind, plays a
 * sequence or starts a dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    TaskConfig m_task;
    [SerializeField] RectTransform m_rectTransform;
    public float m_initialPosition;
    public float m_taskSpacing;
    [SerializeField] Image m_itemImage;
    [SerializeField] Text m_itemName;
    [SerializeField] Text m_conesNeeded;
    [SerializeField] GameObject m_button;
    [SerializeField] Image m_lastConeAnimation;
    [SerializeField] Text m_lastConeAnimationText;
    Color m_lastConeAnimationTextDefaultColor;
    [SerializeField] Image m_okIcon;
    Color m_lastConeAnimationFinalColor;
    [SerializeField] GameObject m_doItText;
    [SerializeField] GameObject m_openText;
    [SerializeField] AudioClip m_taskOutSound, m_taskCheckMarkSound;

    private void Awake()
    {
        m_lastConeAnimation.gameObject.SetActive(false);
        // Transparent white is the target of the cost label's fade-out.
        m_lastConeAnimationFinalColor = new Color(1f, 1f, 1f, 0f);
        // The starting text colour is kept so each press can restore it before fading again.
        m_lastConeAnimationTextDefaultColor = m_lastConeAnimationText.color;
    }

    public void SetTask(TaskConfig task, int pos, bool taskCompleted = false)
    {
        m_task = task;

        // This kills every active tween with id 2000, the id given to the completion tweens below,
        // so an earlier fill or slide-out does not keep acting on the row.
        DOTween.Kill(2000);

        // Example: with m_initialPosition 100, spacing -150 and pos 2, y = 100 + 2 × -150 = -200,
        // and x is 0.
        m_rectTransform.anchoredPosition = Vector3.up * m_initialPosition + Vector3.up * pos * m_taskSpacing;
        m_itemImage.sprite = task.m_itemSprite;
        m_itemName.text = task.m_itemName;
        m_conesNeeded.text = task.m_conesNeeded.ToString();
        m_lastConeAnimationText.text = "-" + task.m_conesNeeded;
        m_button.SetActive(true);


        if(m_task.m_afterCompletingTask == AfterCompletingTask.OpenNewArea)
        {
            m_doItText.gameObject.SetActive(false);
            m_openText.gameObject.SetActive(true);
        }
        else
        {
            m_doItText.gameObject.SetActive(true);
            m_openText.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
        // The row pops from zero to full scale over 0.2 s.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.2f);

        //Task which plays animation when active in hud
        if(m_task.m_startAnimationSequence != null)
        {
            ModelsSceneManager.Instance.PlaySequence(m_task.m_startAnimationSequence);
        }

        if (taskCompleted)
        {
            m_button.SetActive(false);
        }

        // The fill resets to empty on every call, so the check mark shows only after the
        // completed-task fill.
        m_okIcon.fillAmount = 0;
        if(taskCompleted)
        {
            // Timing: the fill runs from 0.25 s to 1.0 s, the check sound plays at 0.9 s, the
            // slide starts at 1.0 s, and the out sound plays at 1.1 s.
            StartCoroutine(TaskCompleteSound());
            m_okIcon.DOFillAmount(1, 0.75f).SetDelay(0.25f).SetEase(Ease.InQuint).SetId(2000);
            m_rectTransform.DOAnchorPosX(1100, 0.35f).SetDelay(1f).SetEase(Ease.InBack).SetId(2000);
        }
    }
    IEnumerator TaskCompleteSound()
    {
        yield return new WaitForSeconds(0.9f);
        SoundManager.instance.PlaySound(m_taskCheckMarkSound);

        yield return new WaitForSeconds(0.2f);
        SoundManager.instance.PlaySound(m_taskOutSound);
    }

    public void ButtonPress()
    {
        // This branch skips the cost check and the cone animation and calls the callback directly.
        if (m_task.m_afterCompletingTask == AfterCompletingTask.OpenNewArea)
        {
            m_button.SetActive(false);
            ConeAnimationCallback();
        }
        else if (SaveManager.instance.m_intsData[SaveData.ConesAmount] >= m_task.m_conesNeeded)
        {
            if (TutorialManager.instance.m_isTutorial)
            {
                TutorialManager.instance.SetTutorial(2);
            }

            // Cones are spent in the cache only; the Save order of the task's sequence, or the
            // applied decoration, writes them.
            SaveManager.instance.SetInt(SaveData.NextDialogue, -1);
            // Adding the negative cost subtracts it from the cached amount.
            SaveManager.instance.SetIntAdd(SaveData.ConesAmount, -m_task.m_conesNeeded);
            SaveManager.instance.SetIntAdd(SaveData.AmountCompletedTasks, 1);
            HUDManager.instance.UpdateTopRowInfo();

            m_button.SetActive(false);

            m_lastConeAnimation.gameObject.SetActive(true);

            m_lastConeAnimation.color = Color.white;
            m_lastConeAnimationText.color = m_lastConeAnimationTextDefaultColor;
            // The label rises 75 units over 1.25 s while the image and text fade from 0.75 s to
            // 1.25 s. The callback runs when the text fade ends.
            m_lastConeAnimation.rectTransform.DOAnchorPosY(m_lastConeAnimation.rectTransform.anchoredPosition.y + 75, 1.25f);
            m_lastConeAnimation.DOColor(m_lastConeAnimationFinalColor, 0.5f).SetDelay(0.75f);
            m_lastConeAnimationText.DOColor(m_lastConeAnimationFinalColor, 0.5f).SetDelay(0.75f).OnComplete(ConeAnimationCallback);

            // DecorationManager is handed the task before the callback runs.
            DecorationManager.instance.m_task = m_task;
        }
        else
        {
            NotEnoughCones.instance.OpenWindow(0, null);
        }
    }

    void ConeAnimationCallback()
    {
        // The HUD stays visible only for tasks that place a decoration.
        if (m_task.m_afterCompletingTask != AfterCompletingTask.PlaceDecoration)
        {
            HUDManager.instance.HideHUD();
        }

        TaskWindow.instance.CloseTaskWindow(m_task.m_afterCompletingTask);

        switch (m_task.m_afterCompletingTask) 
        {
            case AfterCompletingTask.PlaceDecoration:
                // For this kind the sequence is optional; with none set, only the window closes.
                if (m_task.m_animationSequence != null)
                {
                    ModelsSceneManager.Instance.PlaySequence(m_task.m_animationSequence);
                }
                break;
            case AfterCompletingTask.PlayAnimation:
            case AfterCompletingTask.OpenNewArea:
                {
                    ModelsSceneManager.Instance.PlaySequence(m_task.m_animationSequence);
                    // Only PlayAnimation stores the number after the first five characters of the
                    // asset name. For example, "Task_12" stores 12. A shorter name or non-numeric
                    // rest throws.
                    if(m_task.m_afterCompletingTask != AfterCompletingTask.OpenNewArea) SaveManager.instance.SetInt(SaveData.TaskCompleted, int.Parse(m_task.name.Substring(5)));
                }
                break;
            case AfterCompletingTask.PlayDialogue:
                // Dialogue tasks start their dialogue and play no sequence. Kinds not listed here
                // do nothing further.
                DialogueManager.instance.SetDialogue(m_task.m_dialogue);
                break;
        }
    }
}
