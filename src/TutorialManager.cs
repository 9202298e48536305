/*
 * Drives a numbered tutorial: SetTutorial raises m_isTutorial and runs one switch case per step,
 * each showing or hiding a cut-out, collider objects, a dialogue box placed at a configured
 * position with configured text, and a bouncing arrow. Steps are independent calls, so the caller
 * decides their order; most steps undo what the previous one showed. Every arrow bounce is tagged
 * with tween id 1000, so DOTween.Kill(1000) stops whichever loop is running. Many steps clear
 * m_isTutorial again, and step 9 checks it after its delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_cutOut;
    [SerializeField]
    private RectTransform m_dialogueTransform;
    [SerializeField]
    private Text m_dialogueText;
    [SerializeField]
    private GameObject m_collider1;
    [SerializeField]
    private GameObject m_collider2;
    [SerializeField]
    private RectTransform m_arrow;

    [Header("Task Manager")]
    public Vector2 m_taskManagerDialoguePos;
    public string m_taskManagerDialogueText;
    [SerializeField]
    private RectTransform m_taskWindowArrow;

    [Header("Decoration")]
    public Vector2 m_decoraionDialoguePos;
    public string m_decorationDialogueText;
    [SerializeField]
    private RectTransform m_decorationArrow;
    [SerializeField]
    private RectTransform m_decorationArrow2;

    [Header("Decoration Change")]
    public Vector2 m_decorationChangeDialoguePos;
    public string m_decorationChangeDialogueText;
    [SerializeField]
    private RectTransform m_decorationChangeArrow;

    [Header("Reward")]
    public Vector2 m_rewardDialoguePos;
    public string m_rewardDialogueText;
    [SerializeField]
    private RectTransform m_rewardArrow;

    [Header("News Feed")]
    public Vector2 m_newsFeedDialoguePos;
    public string m_newsFeedDialogueText;
    [SerializeField]
    private RectTransform m_newsFeedArrow;
    public GameObject m_newsFeedCollider;

    [Header("Friends")]
    [SerializeField]
    private RectTransform m_friendsArrow;

    [Header("Letter")]
    public Vector2 m_letterDialoguePos;
    public string m_letterDialogueText;
    [SerializeField]
    private RectTransform m_letterArrow;
    [SerializeField]
    private Transform m_letterCutOut;

    /// <summary>
    /// True from each SetTutorial call until a step clears it; a step number with no case leaves it
    /// true.
    /// </summary>
    [HideInInspector]
    public bool m_isTutorial;
    /// <summary>
    /// Only step 5 sets this, and no step here clears it.
    /// </summary>
    [HideInInspector]
    public bool m_isTutorialChangeVariation;

    public static TutorialManager instance;
    private void Awake()
    {
        instance = this;

        // Arrows
        m_arrow.gameObject.SetActive(false);
        m_taskWindowArrow.gameObject.SetActive(false);
        m_decorationArrow.gameObject.SetActive(false);
        m_decorationArrow2.gameObject.SetActive(false);
        m_decorationChangeArrow.gameObject.SetActive(false);
        m_rewardArrow.gameObject.SetActive(false);

        // Dialogue
        m_dialogueTransform.gameObject.SetActive(false);

        // Cut Out
        m_collider1.SetActive(false);
        m_collider2.SetActive(false);
        m_newsFeedArrow.gameObject.SetActive(false);
        m_newsFeedCollider.SetActive(false);
        m_friendsArrow.gameObject.SetActive(false);
        m_letterArrow.gameObject.SetActive(false);

        // Cut-outs start inactive at 30 times their size, so the later DOScale to one shrinks them
        // from a large scale down to their normal size.
        for (int i = 0; i < m_cutOut.Length; i++)
        {
            m_cutOut[i].gameObject.SetActive(false);
            m_cutOut[i].localScale = Vector3.one * 30;
        }
        m_letterCutOut.gameObject.SetActive(false);
        m_letterCutOut.localScale = Vector3.one * 30;
    }
    /// <summary>
    /// The flag is set before the coroutine starts, so steps that clear it, such as 4 or 10, end
    /// with it false.
    /// </summary>
    public void SetTutorial(int tutorialStep)
    {
        m_isTutorial = true;
        StartCoroutine(SetTutorialCoroutine(tutorialStep));
    }
    private IEnumerator SetTutorialCoroutine(int tutorialStep)
    {
        // Numbers outside 0 to 14 match no case and change nothing beyond the flag.
        switch (tutorialStep)
        {
            case 0:
                HUDManager.instance.ShowHUD(true, false);
                m_collider1.SetActive(true);
                // Step 0: the first cut-out shrinks from 30 to 1 over 0.25 s; the dialogue shows
                // 0.75 s after the call and the arrow 0.25 s after that, with whatever text the
                // dialogue already holds.
                m_cutOut[0].gameObject.SetActive(true);
                m_cutOut[0].DOScale(Vector3.one, 0.25f);
                yield return new WaitForSeconds(0.75f);
                m_dialogueTransform.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.25f);
                m_arrow.gameObject.SetActive(true);
                // Bounces 35 units down and back forever (loops -1, Yoyo), measured from the
                // arrow's current y.
                m_arrow.DOAnchorPosY(m_arrow.anchoredPosition.y - 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 1:
                // Step 1 tears down step 0 and kills its arrow tween before showing the second
                // cut-out and the task-window dialogue.
                m_dialogueTransform.gameObject.SetActive(false);
                m_arrow.gameObject.SetActive(false);
                m_cutOut[0].gameObject.SetActive(false);
                DOTween.Kill(1000);
                yield return new WaitForSeconds(0.25f);
                // The second cut-out appears 0.25 s after the teardown and shrinks over 0.5 s
                // before its dialogue shows.
                m_cutOut[1].gameObject.SetActive(true);
                m_cutOut[1].DOScale(Vector3.one, 0.5f);
                yield return new WaitForSeconds(0.5f);
                m_dialogueTransform.gameObject.SetActive(true);
                m_dialogueTransform.anchoredPosition = m_taskManagerDialoguePos;
                m_dialogueText.text = m_taskManagerDialogueText;
                m_taskWindowArrow.gameObject.SetActive(true);
                m_taskWindowArrow.DOAnchorPosY(m_taskWindowArrow.anchoredPosition.y + 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 2:
                m_cutOut[1].gameObject.SetActive(false);
                m_dialogueTransform.gameObject.SetActive(false);
                m_taskWindowArrow.gameObject.SetActive(false);
                // Step 2 turns on the task window's background, then waits 2.25 s before pointing
                // at decoration.
                TaskWindow.instance.m_background.gameObject.SetActive(true);
                DOTween.Kill(1000);
                yield return new WaitForSeconds(2.25f);
                m_dialogueTransform.gameObject.SetActive(true);
                m_dialogueTransform.anchoredPosition = m_decoraionDialoguePos;
                m_dialogueText.text = m_decorationDialogueText;
                m_decorationArrow.gameObject.SetActive(true);
                m_decorationArrow.DOAnchorPosY(m_decorationArrow.anchoredPosition.y - 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 3:
                // A repeated step 3 call finds the second arrow already active and only waits a
                // frame, so that arrow's tween is not started twice.
                if (!m_decorationArrow2.gameObject.activeSelf)
                {                    
                    m_dialogueTransform.gameObject.SetActive(false);
                    m_decorationArrow.gameObject.SetActive(false);
                    DOTween.Kill(1000);
                    yield return new WaitForSeconds(0.25f);
                    // collider1 is turned off only here, after the first decoration arrow is gone.
                    m_collider1.SetActive(false);
                    m_decorationArrow2.gameObject.SetActive(true);
                    m_decorationArrow2.DOAnchorPosY(m_decorationArrow2.anchoredPosition.y - 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                }
                else
                {
                    yield return null;
                }
                break;

            case 4:
                m_decorationArrow2.gameObject.SetActive(false);
                DOTween.Kill(1000);
                // The flag is cleared one frame after the step 4 call rather than at once.
                yield return null;
                m_isTutorial = false;
                break;

            case 5:
                // Step 5 clears m_isTutorial yet sets the change-variation flag, and turns on both
                // colliders with the decoration change prompt.
                m_isTutorial = false;
                m_isTutorialChangeVariation = true;
                m_collider1.SetActive(true);
                m_collider2.SetActive(true);
                m_dialogueTransform.gameObject.SetActive(true);
                m_dialogueTransform.anchoredPosition = m_decorationChangeDialoguePos;
                m_dialogueText.text = m_decorationChangeDialogueText;
                m_decorationChangeArrow.gameObject.SetActive(true);
                m_decorationChangeArrow.DOAnchorPosY(m_decorationChangeArrow.anchoredPosition.y - 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 6:
                // Step 6 undoes step 5 apart from the change-variation flag.
                m_isTutorial = false;
                m_collider1.SetActive(false);
                m_collider2.SetActive(false);
                m_dialogueTransform.gameObject.SetActive(false);
                m_decorationChangeArrow.gameObject.SetActive(false);
                DOTween.Kill(1000);
                break;

            case 7:
                // Step 7 waits 1.75 s, then shows the third cut-out with both colliders and the
                // reward prompt.
                yield return new WaitForSeconds(1.75f);
                m_cutOut[2].gameObject.SetActive(true);
                m_cutOut[2].DOScale(Vector3.one, 0.5f);
                m_collider1.SetActive(true);
                m_collider2.SetActive(true);
                m_dialogueTransform.gameObject.SetActive(true);
                m_dialogueTransform.anchoredPosition = m_rewardDialoguePos;
                m_dialogueText.text = m_rewardDialogueText;
                m_rewardArrow.gameObject.SetActive(true);
                m_rewardArrow.DOAnchorPosY(m_rewardArrow.anchoredPosition.y + 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 8:
                m_cutOut[2].gameObject.SetActive(false);
                m_isTutorial = false;
                m_collider1.SetActive(false);
                m_collider2.SetActive(false);
                m_dialogueTransform.gameObject.SetActive(false);
                m_rewardArrow.gameObject.SetActive(false);
                DOTween.Kill(1000);
                break;

            case 9:
                m_newsFeedCollider.SetActive(true);
                // After 2 s the prompt appears only if m_isTutorial is still true; a step such as
                // 10 that runs in the meantime clears the flag and the prompt never appears.
                yield return new WaitForSeconds(2f);
                if (m_isTutorial)
                {
                    m_dialogueTransform.gameObject.SetActive(true);
                    m_dialogueTransform.anchoredPosition = m_newsFeedDialoguePos;
                    m_dialogueText.text = m_newsFeedDialogueText;
                    m_newsFeedArrow.gameObject.SetActive(true);
                    // This arrow bounces sideways, 35 units left and back.
                    m_newsFeedArrow.DOAnchorPosX(m_newsFeedArrow.anchoredPosition.x - 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                }
                break;

            case 10:
                // Step 10 ends the news feed step, including the collider that step 9 enabled
                // before its delay.
                m_isTutorial = false;
                m_newsFeedCollider.SetActive(false);
                m_dialogueTransform.gameObject.SetActive(false);
                m_newsFeedArrow.gameObject.SetActive(false);
                DOTween.Kill(1000);
                break;

            case 11:
                m_isTutorial = false;
                m_friendsArrow.gameObject.SetActive(true);
                // Step 11 kills any running arrow tween before repositioning the friends arrow.
                DOTween.Kill(1000);
                // Keeps x and sets y to -25, so the bounce always runs between -25 and 10 rather
                // than starting wherever a killed tween left the arrow.
                m_friendsArrow.anchoredPosition = Vector2.right * m_friendsArrow.anchoredPosition.x - Vector2.up* 25;
                m_friendsArrow.DOAnchorPosY(m_friendsArrow.anchoredPosition.y + 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 12:
                m_isTutorial = false;
                m_friendsArrow.gameObject.SetActive(false);
                DOTween.Kill(1000);
                break;
                
            case 13:
                // Step 13 shows the HUD, then the HUD letter after 0.5 s, then the letter cut-out
                // after another 0.5 s and the dialogue 0.25 s later.
                HUDManager.instance.ShowHUD(true, false);
                yield return new WaitForSeconds(0.5f);
                HUDManager.instance.ShowLetter(false);
                yield return new WaitForSeconds(0.5f);
                m_letterCutOut.gameObject.SetActive(true);
                m_letterCutOut.DOScale(Vector3.one, 0.35f);
                yield return new WaitForSeconds(0.25f);
                m_dialogueTransform.gameObject.SetActive(true);
                m_dialogueTransform.anchoredPosition = m_letterDialoguePos;
                m_dialogueText.text = m_letterDialogueText;
                m_letterArrow.gameObject.SetActive(true);
                m_letterArrow.DOAnchorPosX(m_letterArrow.anchoredPosition.x + 35, 0.5f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo).SetId(1000);
                break;

            case 14:
                // Step 14 undoes step 13's cut-out, dialogue and arrow.
                m_isTutorial = false;
                m_letterCutOut.gameObject.SetActive(false);
                m_dialogueTransform.gameObject.SetActive(false);
                m_letterArrow.gameObject.SetActive(false);
                DOTween.Kill(1000);
                // The dialogue stays hidden but is left with the letter position and text.
                m_dialogueTransform.anchoredPosition = m_letterDialoguePos;
                m_dialogueText.text = m_letterDialogueText;
                break;
        }
    }
}
