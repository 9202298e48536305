/*
 * Runs a cutscene-style conversation over a scene: cinematic bars slide in, one or two character
 * portraits enter, a speech bubble grows and each line is typed out letter by letter. SetDialogue
 * takes a Dialogue asset and starts BeginAnimation, which chains every tween off one growing delay
 * and ends by starting TypeTextCoroutine. Each later tap goes through PlayNext, which is ignored
 * until the typing coroutine has set m_canPlayNext. When the index runs past the last entry, or
 * Skip is pressed, EndAnimation reverses the visuals and saves unlocks. Its final tween calls
 * EndAnimationCallback, which hands control to the entry's follow-up action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A single scene instance reached through the static instance field; m_currDialogue indexes
/// m_dialogue.m_list and drives which entry every method reads.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    //  Holds the current dialogue info.
    private Dialogue m_dialogue;

    //  Holds the current dialogue part.
    private int m_currDialogue;

    //  If the animation is active, it can't play next.
    private bool m_canPlayNext; 

    //  The typing coroutine last started, so TypeText can stop it.
    private IEnumerator m_typeText;

    //  Holds the letter type speed.
    public float m_letterSpeed;
    
    /// <summary>
    /// Turned on by SetDialogue and off only by EndAnimationCallback, so it stays active for the
    /// whole conversation, including the closing animation.
    /// </summary>
    [SerializeField]
    private GameObject m_screenTouch;
 
    //  Cinematics bars.
    [Header("Cinematic Bars")]
    [SerializeField]
    private RectTransform m_topCinematicBar;
    /// <summary>
    /// The default positions are captured in Awake, before the visuals are pushed off screen, so
    /// BeginAnimation can tween them back to where they were laid out.
    /// </summary>
    private Vector3 m_topCinematicBarDefaultPosition;
    [SerializeField]
    private RectTransform m_bottomCinematicBar;
    private Vector3 m_bottomCinematicBarDefaultPosition;

    //  Left character.
    [Header("Left Character")]
    [SerializeField]
    private Image m_leftCharacterImage; 
    private Vector3 m_leftCharacterImageDefaultPosition;
    [SerializeField]
    private Image m_leftCharacterNameBG;
    [SerializeField]
    private Text m_leftCharacterNameText;
    [SerializeField]
    private Image m_leftBubblePointer;

    //  Right character
    [Header("Right Character")]
    [SerializeField]
    private Image m_rightCharacterImage; 
    private Vector3 m_rightCharacterImageDefaultPosition;
    [SerializeField]
    private Image m_rightCharacterNameBG;
    [SerializeField]
    private Text m_rightCharacterNameText;
    [SerializeField]
    private Image m_rightBubblePointer;
    /// <summary>
    /// Set by BeginAnimation from the first entry; when true, whichever character is not speaking
    /// is shrunk to 0.85 scale.
    /// </summary>
    private bool m_twoGuysTalking;

    //  Animation objects.
    [Header("Animation Objects")]
    [SerializeField]
    private Image m_lightBulb;

    //  Bubble Text.
    [Header("Bubble")]
    [SerializeField]
    private Image m_textBackground;
    /// <summary>
    /// The laid-out bubble size; the bubble is collapsed to 100 high while hidden and grown back to
    /// this size when shown.
    /// </summary>
    private Vector2 m_textBackgroundSizeDeltaDefault;
    [SerializeField]
    private Image m_nextLineImage;
    /// <summary>
    /// Saved before the arrow is made transparent so TypeTextCoroutine can fade it back to its
    /// authored colour.
    /// </summary>
    private Color m_nextLineDefaultColor;
    [SerializeField]
    private Text m_text;
    [SerializeField]
    private GameObject m_skipButton;

    //  New item unlocked image.
    [Header("New Item")]
    [SerializeField]
    private RectTransform m_newItemTransform;
    [SerializeField]
    private Image m_newItemImage;
    [SerializeField]
    private Text m_newItemName;

    //  Sound effects.
    [Header("Sounds")]
    [SerializeField]
    private AudioClip m_popUpSound;
    [SerializeField]
    private AudioClip m_typingSound;
    [SerializeField]
    private AudioClip m_newTaskSound;

	//  Our instance.
	public static DialogueManager instance;
    
	/// <summary>
	/// Sets the singleton, records every default layout value, then moves or fades all elements to
	/// their hidden state; the recording must come before the hiding or the defaults would be the
	/// hidden ones.
	/// </summary>
	private void Awake()
    {
        instance = this;    

        m_screenTouch.SetActive(false);

        m_topCinematicBarDefaultPosition = m_topCinematicBar.anchoredPosition3D;
        m_bottomCinematicBarDefaultPosition = m_bottomCinematicBar.anchoredPosition3D;

        m_leftCharacterImageDefaultPosition = m_leftCharacterImage.rectTransform.localPosition;
        m_rightCharacterImageDefaultPosition = m_rightCharacterImage.rectTransform.localPosition;

        m_textBackgroundSizeDeltaDefault = m_textBackground.rectTransform.sizeDelta;
        
        // Pushes the top bar 150 up and the bottom bar 575 down; EndAnimation later tweens them to
        // these same offsets as absolute positions.
        m_topCinematicBar.anchoredPosition3D += Vector3.up * 150.0f;
        m_bottomCinematicBar.anchoredPosition3D -= Vector3.up * 575.0f;

        // Hide visuals
        m_lightBulb.color = Color.white * 0.0f;
        // Multiplying white by zero gives a colour with alpha 0, so these elements become fully
        // transparent rather than black.
        m_textBackground.color = Color.white * 0.0f;
        m_rightBubblePointer.color = Color.white * 0.0f;
        m_rightCharacterNameText.color = Color.white * 0.0f;
        m_rightCharacterNameBG.color = Color.white * 0.0f;
        m_leftBubblePointer.color = Color.white * 0.0f;
        m_leftCharacterNameText.color = Color.white * 0.0f;
        m_leftCharacterNameBG.color = Color.white * 0.0f;
        
        m_textBackground.rectTransform.sizeDelta = new Vector2(m_textBackground.rectTransform.sizeDelta.x, 100.0f);

        // Portraits start at x -1000 and x 1000, far outside the screen, and slide in from there.
        m_leftCharacterImage.rectTransform.anchoredPosition3D = new Vector3(-1000.0f, m_leftCharacterImage.rectTransform.anchoredPosition3D.y, 0.0f);
        m_rightCharacterImage.rectTransform.anchoredPosition3D = new Vector3(1000.0f, m_leftCharacterImage.rectTransform.anchoredPosition3D.y, 0.0f);

        m_text.text = string.Empty;
        m_nextLineDefaultColor = m_nextLineImage.color;
        m_nextLineImage.color = Color.white * 0.0f;

        // An endless yoyo loop moving the next-line arrow 25 units up and back every 0.75 seconds;
        // the arrow is hidden or shown only through its colour, so the bounce never has to
        // restart.
        m_nextLineImage.rectTransform.DOAnchorPosY(m_nextLineImage.rectTransform.anchoredPosition.y + 25.0f, 0.75f)
            .SetEase(Ease.InQuad)
            .SetLoops(-1, LoopType.Yoyo);
            

        // Starts the new-item card 400 to the right; SetTaskImage slides it to x 0 to show it and
        // back to 400 to hide it.
        m_newItemTransform.anchoredPosition3D += Vector3.right * 400.0f;

        m_skipButton.SetActive(false);
    }

	//  Sets all dialogues info.
	public void SetDialogue(Dialogue dialogue)
    {
        m_screenTouch.SetActive(true);

		m_dialogue = dialogue;
		m_currDialogue = 0;
        BeginAnimation();

        // The number after the first nine characters of the asset name is saved, for example
        // "Dialogue 7" gives Substring(9) = "7" and saves 7; a name without a number there makes
        // int.Parse throw.
        SaveManager.instance.SaveInt(SaveData.NextDialogue, int.Parse(dialogue.name.Substring(9)));

        // Only the first entry's sequence is played here; PlayNext plays the sequence of each
        // later entry.
        if (m_dialogue.m_list[m_currDialogue].m_animationSequence != null)
        {
            ModelsSceneManager.Instance.PlaySequence(m_dialogue.m_list[m_currDialogue].m_animationSequence);
        }
	}

    //  If the animation is done, play the next part.
	public void PlayNext()
    {
        // m_canPlayNext is true only after TypeTextCoroutine has finished typing, so taps during
        // typing or entry animations do nothing.
        if (!m_canPlayNext)
        {
            return;
        }

        // Advancing first means the check below sees the new index; after the last entry the index
        // equals Count, which EndAnimationCallback relies on when it reads entry Count - 1.
        m_currDialogue++;

        // The dialogue is done playing.
		if(m_currDialogue>=m_dialogue.m_list.Count)
        {
            EndAnimation();
            return;
        }

        //  Darken the characters.
        if (!m_dialogue.m_list[m_currDialogue].m_rightCharacterTalking)
        {
            // The speaker's pointer and name tag fade in while the listener's fade to transparent,
            // and the listener's portrait shrinks to 0.85 scale.
            m_leftBubblePointer.DOColor(Color.white, 0.1f);
            m_leftCharacterNameBG.DOColor(Color.white, 0.1f);
            m_leftCharacterNameText.DOColor(Color.white, 0.1f);

            m_rightBubblePointer.DOColor(Color.black * 0.0f, 0.1f);
            m_rightCharacterNameBG.DOColor(Color.black * 0.0f, 0.1f);
            m_rightCharacterNameText.DOColor(Color.black * 0.0f, 0.1f);

            m_leftCharacterImage.rectTransform.DOScale(Vector3.one, 0.25f);
            m_rightCharacterImage.rectTransform.DOScale(Vector3.one * 0.85f, 0.25f);
        }
        else
        {
            m_leftBubblePointer.DOColor(Color.black * 0.0f, 0.1f);
            m_leftCharacterNameBG.DOColor(Color.black * 0.0f, 0.1f);
            m_leftCharacterNameText.DOColor(Color.black * 0.0f, 0.1f);

            m_rightBubblePointer.DOColor(Color.white, 0.1f);
            m_rightCharacterNameBG.DOColor(Color.white, 0.1f);
            m_rightCharacterNameText.DOColor(Color.white, 0.1f);

            m_leftCharacterImage.rectTransform.DOScale(Vector3.one * 0.85f, 0.25f);
            m_rightCharacterImage.rectTransform.DOScale(Vector3.one, 0.25f);
        }

        //  Hide the right character if needed.
        if (m_dialogue.m_list[m_currDialogue].m_rightCharAnim == DialogueRightCharAnim.Hide)
        {
            // Sends the right portrait back to its off-screen x of 1000; it is not brought back by
            // later entries in this method.
            m_rightCharacterImage.rectTransform.DOAnchorPosX(1000.0f, 0.7f);
        }

        switch (m_dialogue.m_list[m_currDialogue].m_animation)
        {
            case DialogueAnim.None:
                // Multiplying by zero makes the bulb transparent at once, cancelling any bulb from
                // an earlier entry.
                m_lightBulb.color *= 0.0f;
                break;

            case DialogueAnim.LightBulb:
                m_lightBulb.DOColor(Color.white, 0.3f).SetEase(Ease.OutBack);

                // From() makes the tween start at scale zero and grow to the current scale, so the
                // bulb pops in while it fades.
                m_lightBulb.rectTransform.DOScale(Vector3.zero, 0.3f).From().SetEase(Ease.OutBack);
                break;
        }

        switch (m_dialogue.m_list[m_currDialogue].m_action)
        {
            // An EnterName entry shows the name input instead of typing, so m_canPlayNext stays as
            // it was and no text coroutine is started.
            case DialogueAction.EnterName:
                EnterNameManager.instance.Show();
                break;

            default:
                StartCoroutine(m_typeText = TypeTextCoroutine());

                // Kills the arrow's fade-in tween, which TypeTextCoroutine tagged with id 3333, so
                // a late fade-in cannot override this fade-out.
                DOTween.Kill(3333, false);
                m_nextLineImage.DOColor(Color.white * 0.0f, 0.25f);
                break;
        }
        
        // Checked after the index advances, so the card shows the new entry's item or slides away
        // when the entry has none.
        SetTaskImage(0.0f);

        if (m_dialogue.m_list[m_currDialogue].m_animationSequence != null)
        {
            ModelsSceneManager.Instance.PlaySequence(m_dialogue.m_list[m_currDialogue].m_animationSequence);
        }
    }

	//  Beginning animation for the text box.
	private void BeginAnimation()
    {
        // Paired with the decrement in EndAnimation; the counter stays raised for the whole
        // conversation.
        GameManager.instance.m_windowsOpened += 1;
        SoundManager.instance.FadeAmbientVolume(0.25f, 1.0f);

        ModelsSceneManager.Instance.ShowTalkBubble();		

		m_canPlayNext = false;

        // Update characters.
        if (m_dialogue.m_list[0].m_leftCharacterSprite != null)
        {
            m_leftCharacterImage.sprite = m_dialogue.m_list[0].m_leftCharacterSprite;
        }    
        // An empty sprite or name on the first entry keeps whatever portrait or name the UI
        // already had.
        if (m_dialogue.m_list[0].m_leftCharacterName != string.Empty)
        {
            m_leftCharacterNameText.text = m_dialogue.m_list[0].m_leftCharacterName;
        }  

        if (m_dialogue.m_list[0].m_rightCharacterSprite != null)
        {
            m_rightCharacterImage.sprite = m_dialogue.m_list[0].m_rightCharacterSprite;
        }    
        if (m_dialogue.m_list[0].m_rightCharacterName != string.Empty)
        {
            m_rightCharacterNameText.text = m_dialogue.m_list[0].m_rightCharacterName;
        }

        // One running delay orders the intro: bars first, then portraits, then shrinking, bubble
        // and typing. With the right character shown, the delays reach 0.45, 1.2, 1.85 and 2.25
        // seconds; without it they reach 1.0, 1.65 and 2.05.
        float delay = 0.25f;

        m_topCinematicBar.DOAnchorPos3D(m_topCinematicBarDefaultPosition, delay, false).SetEase(Ease.Linear);
        m_bottomCinematicBar.DOAnchorPos3D(m_bottomCinematicBarDefaultPosition, delay, false).SetEase(Ease.Linear);
        m_leftCharacterImage.rectTransform.DOLocalMove(m_leftCharacterImageDefaultPosition, 0.7f, false).SetDelay(delay + 0.15f);

		if(m_dialogue.m_list[0].m_rightCharAnim==DialogueRightCharAnim.Show)
        {
			delay += 0.2f;
            m_twoGuysTalking = true;
            m_rightCharacterImage.rectTransform.DOLocalMove(m_rightCharacterImageDefaultPosition, 0.7f, false).SetDelay(delay + 0.15f);
		}
        else
        {
            m_twoGuysTalking = false;
        } 
        
        delay += 0.75f;

        if(m_twoGuysTalking)
        {
            if (m_dialogue.m_list[0].m_rightCharacterTalking)
            {
                m_leftCharacterImage.rectTransform.DOScale(Vector3.one * 0.85f, 0.25f).SetDelay(delay);
            }
            else
            {
                m_rightCharacterImage.rectTransform.DOScale(Vector3.one * 0.85f, 0.25f).SetDelay(delay);
            }
        }
        
        delay += 0.65f;

        // The bubble becomes visible almost instantly at the chosen delay, and the skip button is
        // offered only once it has appeared.
        m_textBackground.DOColor(Color.white, 0.01f).SetDelay(delay).OnComplete(ShowSkipButton);
        m_textBackground.rectTransform.DOSizeDelta(m_textBackgroundSizeDeltaDefault, 0.4f, false).SetDelay(delay);

        if (!m_dialogue.m_list[0].m_rightCharacterTalking)
        {
            m_leftBubblePointer.DOColor(Color.white, 0.01f).SetDelay(delay);
            m_leftCharacterNameBG.DOColor(Color.white, 0.2f).SetDelay(delay);
            m_leftCharacterNameText.DOColor(Color.white, 0.2f).SetDelay(delay);
        }
        else
        {
            m_rightBubblePointer.DOColor(Color.white, 0.01f).SetDelay(delay);
            m_rightCharacterNameBG.DOColor(Color.white, 0.2f).SetDelay(delay);
            m_rightCharacterNameText.DOColor(Color.white, 0.2f).SetDelay(delay);
        }

        delay += 0.4f;

        // The item card and the first line of text both start at the same final delay, after the
        // bubble has finished growing.
        SetTaskImage(delay);

        // The reference is stored so TypeText can stop this coroutine later.
        StartCoroutine(m_typeText = TypeTextCoroutine(delay));
	}

	//  End the animation for the text box.
	private void EndAnimation()
    {
        // Hidden first so Skip cannot be pressed again while the closing animation runs.
        m_skipButton.SetActive(false);

        GameManager.instance.m_windowsOpened -= 1;
        SoundManager.instance.FadeAmbientVolume(1.0f, 1.0f);
        ModelsSceneManager.Instance.HideTalkBubble();
		
        m_lightBulb.color *= 0.0f;
        m_text.text = string.Empty;
        
        // Blocks PlayNext during the closing animation so the index cannot move past Count again.
        m_canPlayNext = false;

        float delay = 0.2f;

        // Hide visuals.
        m_leftCharacterNameBG.DOColor(Color.white * 0.0f, 0.35f);
        m_leftCharacterNameText.DOColor(Color.white * 0.0f, 0.35f);
        m_rightCharacterNameBG.DOColor(Color.white * 0.0f, 0.35f);
        m_rightCharacterNameText.DOColor(Color.white * 0.0f, 0.35f);
                
        // Stops a pending arrow fade-in that could otherwise make the arrow visible again after
        // the fade-out.
        DOTween.Kill(3333, false);
        m_nextLineImage.DOColor(Color.white * 0.0f, 0.25f);

        // By now m_currDialogue is at least Count, so SetTaskImage takes its else branch and
        // slides the card out.
        SetTaskImage();

        // The closing order runs bubble shrink at 0.2 s, bubble and pointer fade at 0.4 s,
        // portraits out at 0.5 s and bars out at 0.8 s. The bars take 0.6 s, so
        // EndAnimationCallback fires about 1.4 s after this call.
        m_textBackground.rectTransform.DOSizeDelta(new Vector2(m_textBackgroundSizeDeltaDefault.x, 100.0f), 0.4f, false).SetDelay(delay);

        delay += 0.2f;

        m_textBackground.DOColor(Color.white * 0.0f, 0.25f).SetDelay(delay);
        m_leftBubblePointer.DOColor(Color.white * 0.0f, 0.25f).SetDelay(delay);
        m_rightBubblePointer.DOColor(Color.white * 0.0f, 0.25f).SetDelay(delay);

        delay += 0.1f;

        m_leftCharacterImage.rectTransform.DOAnchorPosX(-1000.0f, 0.7f).SetDelay(delay);
        m_rightCharacterImage.rectTransform.DOAnchorPosX(1000.0f, 0.7f).SetDelay(delay);

        delay += 0.3f; 

        m_topCinematicBar.DOAnchorPos3D(Vector3.up * 150.0f, 0.6f, false).SetEase(Ease.Linear).SetDelay(delay);
        m_bottomCinematicBar.DOAnchorPos3D(-Vector3.up * 575.0f, 0.6f, false).SetEase(Ease.Linear).SetDelay(delay).OnComplete(EndAnimationCallback);

        //  Save stuff.
        if (m_dialogue.m_unlockedFeed >= 0)
        {
            // A negative value on the asset means nothing of that kind is unlocked.
            SaveManager.instance.SaveInt(SaveData.FeedUnlocked, m_dialogue.m_unlockedFeed);        
        }

        if (m_dialogue.m_unlockedFriend >= 0)
        {
            SaveManager.instance.SaveInt(SaveData.FriendsUnlocked, m_dialogue.m_unlockedFriend);        
        }

        if (m_dialogue.m_unlockedPhoto >= 0)
        {
            SaveManager.instance.SaveInt(SaveData.PhotosUnlocked, m_dialogue.m_unlockedPhoto);        
        }
    }

    //  After the end animation is done.
    private void EndAnimationCallback()
    {
        m_screenTouch.SetActive(false);
        
        // Runs only once the bars have left the screen, so any follow-up starts after the
        // conversation has visibly closed.
        if(m_dialogue.m_taskCompleted >= 0)
        {
            SaveManager.instance.SaveInt(SaveData.TaskCompleted, m_dialogue.m_taskCompleted);        
        }

        // When an end sequence is set, it replaces the action switch and the "Dialogue 7" check.
        if(m_dialogue.m_endAnimationSequence!=null)
        {
            ModelsSceneManager.Instance.PlaySequence(m_dialogue.m_endAnimationSequence);        
            return;
        }

        // Count - 1 is the last entry, because both PlayNext and Skip leave m_currDialogue equal
        // to Count before EndAnimation.
        switch (m_dialogue.m_list[m_currDialogue-1].m_action)
        {
            case DialogueAction.None:
                HUDManager.instance.ShowHUD(true, false);
                break;

            case DialogueAction.OpenLevel:
                GameSceneManager.Instance.LoadScene(GameManager.instance.m_matchGameScene);
                break;

            case DialogueAction.Tutorial:
                TutorialManager.instance.SetTutorial(m_dialogue.m_list[m_currDialogue - 1].m_tutorialNumber);        
                break;

            case DialogueAction.OpenTaskManager:
                HUDManager.instance.ShowHUD(false, false);
                TaskWindow.instance.OpenWindow();
                SaveManager.instance.SetInt(SaveData.NextDialogue, int.Parse(m_dialogue.name.Substring(9)));
                break;

            case DialogueAction.Congratulations:
                CongratulationsWindow.instance.OpenWindow(0.0f, null);
                break;

        }

        // An extra step matched by asset name alone, running after any action above.
        if (m_dialogue.name == "Dialogue 7")
        {
            TutorialManager.instance.SetTutorial(9);
        }
    }

    /// <summary>
    /// When the current entry carries a new-object sprite, the method shows the item card (unless
    /// playAnimation is false) and records the entry's unlocked task. Otherwise it slides the card
    /// away. Skip calls it with playAnimation false to save unlocks without animating.
    /// </summary>
    private void SetTaskImage(float delay = 0.0f, bool playAnimation = true)
    {
        if(m_currDialogue < m_dialogue.m_list.Count && m_dialogue.m_list[m_currDialogue].m_newObjectSprite != null)
        {
            if (playAnimation)
            {
                m_newItemName.text = m_dialogue.m_list[m_currDialogue].m_newObjectName;
                m_newItemImage.sprite = m_dialogue.m_list[m_currDialogue].m_newObjectSprite;

                m_newItemTransform.DOAnchorPosX(0.0f, 0.5f).SetEase(Ease.OutBack).SetDelay(delay);

                SoundManager.instance.PlaySound(m_newTaskSound, false);            
            }

            // AvailableTasks is a comma-separated list of task numbers; an empty list is started
            // with the first number alone, with no leading comma.
            if(SaveManager.instance.m_stringsData[SaveData.AvailableTasks] == string.Empty)
            {
                SaveManager.instance.SaveString(SaveData.AvailableTasks, m_dialogue.m_list[m_currDialogue].m_unlockedTask.ToString());             
            }
            else
            {
                // A number is appended only if it is not already present. For example, "3,5" with
                // task 5 stays unchanged, while task 7 makes it "3,5,7".
                string[] availableList = SaveManager.instance.m_stringsData[SaveData.AvailableTasks].Split(',');
                bool repeated = false;

                for (int j = 0; j < availableList.Length; j++)
                {
                    if (availableList[j] == m_dialogue.m_list[m_currDialogue].m_unlockedTask.ToString())
                    {
                        repeated = true;
                    }
                }

                if (!repeated)
                {
                    SaveManager.instance.SaveString(SaveData.AvailableTasks, SaveManager.instance.m_stringsData[SaveData.AvailableTasks] + "," + m_dialogue.m_list[m_currDialogue].m_unlockedTask);            
                }
            }            
        }
        else
        {
            m_newItemTransform.DOAnchorPosX(400.0f, 0.5f).SetEase(Ease.InBack);
            
        }
    }

    private void ShowSkipButton()
    {
        // The skip button is offered only once a player name has been stored in PlayerPrefs.
        if (PlayerPrefs.HasKey(SaveData.PlayerName.ToString()))
        {
            m_skipButton.SetActive(true);                
        }
    }

    /// <summary>
    /// Walks the remaining entries to save their unlocked tasks, then jumps to the end. It stops
    /// typing and its sound before running the normal closing animation.
    /// </summary>
    public void Skip()
    {
        for (int i = m_currDialogue; i < m_dialogue.m_list.Count; i++)
        {
            m_currDialogue += 1;
            SetTaskImage(0.0f, false);
        }

        // Forces the index to Count, whatever the loop left it at, so EndAnimationCallback reads
        // the last entry.
        m_currDialogue = m_dialogue.m_list.Count;
        StopAllCoroutines();
        SoundManager.instance.StopSound();

        EndAnimation();
    }

	//  Show the text, letter by letter.
	[ContextMenu("TypeText")]
	private void TypeText()
    {
        // Stopping the previous coroutine first keeps two typing loops from writing m_text at
        // once.
        if (m_typeText != null)
        {
            StopCoroutine(m_typeText);
        }
		StartCoroutine(m_typeText = TypeTextCoroutine());
	}

	IEnumerator TypeTextCoroutine(float delay = 0.0f)
    {
        // Waiting one frame means m_canPlayNext is cleared a frame after the coroutine starts, not
        // at once.
        yield return null;

        m_canPlayNext = false;

        if (delay != 0.0f)
        {
            yield return new WaitForSeconds(delay);
		}

        SoundManager.instance.PlaySound(m_typingSound, true);

		m_text.text = string.Empty;

		// Each '&' in the line is replaced by the saved player name. For example, "Hello &!"
		// splits into "Hello " and "!" and becomes "Hello " + name + "!"; a line without '&' is
		// unchanged.
		string[] dialogueText = m_dialogue.m_list[m_currDialogue].m_text.Split('&');
        string finalText = string.Empty;

        for (int i=0; i < dialogueText.Length; i++)
        {
            finalText += dialogueText[i];

            if(i!= dialogueText.Length - 1)
            {
                finalText += SaveManager.instance.m_stringsData[SaveData.PlayerName];
            }
        }

        float letterAmount = 0.0f;

        // letterAmount grows by m_letterSpeed letters per second and is truncated to an int each
        // frame. At speed 30 and 60 fps it gains 0.5 per frame, so a new letter appears every two
        // frames. The loop ends when the whole string is shown.
        while (m_text.text != finalText)
        {
			m_text.text = finalText.Substring(0, Mathf.Min((int)letterAmount, finalText.Length));
			letterAmount += m_letterSpeed * Time.deltaTime;
			yield return null;
		}

        SoundManager.instance.StopSound();
		m_canPlayNext = true;

        // The id 3333 lets PlayNext and EndAnimation kill this fade-in if the arrow must be hidden
        // before it completes.
        m_nextLineImage.DOColor(m_nextLineDefaultColor, 0.5f).SetId(3333);
	}
}
