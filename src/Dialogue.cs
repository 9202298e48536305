/*
 * Asset listing the lines of a dialogue, four progress indices that default to -1, and an
 * animation sequence for the end.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Dialogue", menuName = "Create/Dialogue", order = 0)]
public class Dialogue : ScriptableObject
{
	public List<DialogueConfig> m_list;
    
    public int m_taskCompleted = -1;
    public int m_unlockedFeed = -1;
    public int m_unlockedPhoto = -1;
    public int m_unlockedFriend = -1;
    public AnimationSequence m_endAnimationSequence;
}
