/*
 * Settings for one dialogue line: an action and tutorial number, animations, sprites and names for
 * the left and right characters, a newly unlocked object and task, the speech bubble text with the
 * speaker side, and an animation sequence.
 */
using UnityEngine;

[System.Serializable]
public class DialogueConfig 
{
    [Header("Actions")]
    public DialogueAction m_action;
    public int m_tutorialNumber;

    public DialogueAnim m_animation;
    public DialogueRightCharAnim m_rightCharAnim;

    [Header("Left Character")]
    public Sprite m_leftCharacterSprite;
	public string m_leftCharacterName;

    [Header("Right Character")]
    public Sprite m_rightCharacterSprite;
    public string m_rightCharacterName;

    [Header("New Task")]
    public Sprite m_newObjectSprite;
    public string m_newObjectName;
    public int m_unlockedTask;

    [Header("Bubble")]    
    public bool m_rightCharacterTalking;
	public string m_text;

    [Header("")]
    public AnimationSequence m_animationSequence;
}
