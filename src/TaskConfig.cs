/*
 * Asset for one task: the item shown, its cone cost, and the sequences or dialogue run when it is
 * shown or done.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Task", menuName = "Create/Task", order = 0)]
public class TaskConfig : ScriptableObject
{
    public Sprite m_itemSprite;
    public string m_itemName;
    public int m_conesNeeded = 1;
    public AnimationSequence m_startAnimationSequence;
    public AfterCompletingTask m_afterCompletingTask;
    public AnimationSequence m_animationSequence;
    public Dialogue m_dialogue;
}
